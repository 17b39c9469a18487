/*
 * Converts LeaderboardRow to and from a six-element array in the order UserId, Rank, UserName,
 * Avatar, AvatarColor, Score. The three strings use formatters from options.Resolver, and the
 * numbers are written and read directly. Deserialize sets each property on a new object as its
 * index is read.
 */
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class LeaderboardRowFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.LeaderboardRow>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.LeaderboardRow value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(6);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.UserId, options);
            // Rank is a byte written as a MessagePack integer, so only ranks 0 to 255 can be
            // carried.
            writer.Write(value.Rank);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.UserName, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Avatar, options);
            // AvatarColor and Score are plain 32-bit integers on the wire.
            writer.Write(value.AvatarColor);
            writer.Write(value.Score);
        }

        public global::API.LeaderboardRow Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var ____result = new global::API.LeaderboardRow();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        ____result.UserId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // ReadByte throws for a stored rank such as 256 that does not fit a byte.
                        ____result.Rank = reader.ReadByte();
                        break;
                    case 2:
                        ____result.UserName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        ____result.Avatar = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 4:
                        ____result.AvatarColor = reader.ReadInt32();
                        break;
                    case 5:
                        ____result.Score = reader.ReadInt32();
                        break;
                    default:
                        // Elements past Score are skipped, each one whole.
                        reader.Skip();
                        break;
                }
            }

            // Reverses the DepthStep above before returning the row.
            reader.Depth--;
            return ____result;
        }
    }

}
