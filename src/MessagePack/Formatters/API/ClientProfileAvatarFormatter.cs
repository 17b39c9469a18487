/*
 * Maps ClientProfileAvatar to a three-element array of Id, Avatar and AmberCost, in that order,
 * and back again. Deserialize creates the object first and sets each property as its position is
 * read. A shorter array therefore leaves later properties as the parameterless constructor set
 * them.
 */
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class ClientProfileAvatarFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ClientProfileAvatar>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ClientProfileAvatar value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(3);
            // Id and AmberCost are integers written directly; only the Avatar string goes through
            // the resolver.
            writer.Write(value.Id);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Avatar, options);
            writer.Write(value.AmberCost);
        }

        public global::API.ClientProfileAvatar Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var ____result = new global::API.ClientProfileAvatar();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // ReadInt32 throws if the stored integer lies outside the Int32 range.
                        ____result.Id = reader.ReadInt32();
                        break;
                    case 1:
                        ____result.Avatar = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        ____result.AmberCost = reader.ReadInt32();
                        break;
                    default:
                        // Elements past index 2 are skipped, so longer arrays still read.
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return ____result;
        }
    }

}
