/*
 * Converts Random_Character objects to and from a MessagePack array of eight positional elements.
 * Serialize writes the gender, four strings and three integer IDs in a fixed order. Deserialize
 * reads them by array index into locals and builds the object only after that, so both methods
 * must keep the same index order. Gender and the strings go through formatters taken from the
 * options' resolver, while the integer IDs are written and read directly.
 */
using MessagePack;
using API;
using System.Buffers;

namespace MessagePack.Formatters.API
{
    public sealed class Random_CharacterFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.Random_Character>
    {
        
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.Random_Character value, global::MessagePack.MessagePackSerializerOptions options)
        {
            // A null object becomes a single nil, which Deserialize turns back into null before
            // reading any header.
            if (value == null) { writer.WriteNil(); return; }
            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            // The count 8 must equal the number of element writes that follow; a mismatch would
            // shift every later element for the reader.
            writer.WriteArrayHeader(8);
            formatterResolver.GetFormatterWithVerify<global::API.Gender>().Serialize(ref writer, value.Gender, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.First_Name, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Last_Name, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CityName, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Avatar, options);
            // City_ID and Avatar_ID are int and Race_ID is short; the writer picks the smallest
            // integer encoding, so a Race_ID of 3 takes one byte.
            writer.Write(value.City_ID);
            writer.Write(value.Avatar_ID);
            writer.Write(value.Race_ID);
        }
        
        public global::API.Random_Character Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // DepthStep counts one more nesting level and throws once the options' maximum depth
            // is passed; the reader.Depth-- before the return undoes it.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var __Gender__ = default(global::API.Gender);
            var __First_Name__ = default(string);
            var __Last_Name__ = default(string);
            var __CityName__ = default(string);
            var __Avatar__ = default(string);
            var __City_ID__ = default(int);
            var __Avatar_ID__ = default(int);
            var __Race_ID__ = default(short);

            // Elements are matched by position: with a 10-element array, indices 8 and 9 are
            // skipped, and with a 6-element array, Avatar_ID and Race_ID stay at 0.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __Gender__ = formatterResolver.GetFormatterWithVerify<global::API.Gender>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        __First_Name__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        __Last_Name__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        __CityName__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 4:
                        __Avatar__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 5:
                        __City_ID__ = reader.ReadInt32();
                        break;
                    case 6:
                        __Avatar_ID__ = reader.ReadInt32();
                        break;
                    case 7:
                        // ReadInt16 throws on a stored integer outside the short range rather than
                        // truncating it.
                        __Race_ID__ = reader.ReadInt16();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // A field missing from the data is still assigned its local's default, so it
            // overwrites any value the constructor may set.
            var ____result = new global::API.Random_Character();
            ____result.Gender = __Gender__;
            ____result.First_Name = __First_Name__;
            ____result.Last_Name = __Last_Name__;
            ____result.CityName = __CityName__;
            ____result.Avatar = __Avatar__;
            ____result.City_ID = __City_ID__;
            ____result.Avatar_ID = __Avatar_ID__;
            ____result.Race_ID = __Race_ID__;
            reader.Depth--;
            return ____result;
        }
        
    }

}
