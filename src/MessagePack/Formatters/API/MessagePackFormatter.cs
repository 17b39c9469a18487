/*
 * Converts a set of API request, response and geography objects to and from MessagePack arrays,
 * with one sealed formatter per type. Each Serialize writes a single nil for a null object.
 * Otherwise it writes an array header with a fixed count, then the members in a fixed order.
 * Strings, arrays, enums, nested objects, DateTime and TimeSpan values go to formatters fetched
 * from options.Resolver, while plain numbers, booleans and byte blobs are written directly. Each
 * Deserialize mirrors this: nil gives null; otherwise it raises the reader depth through
 * options.Security, reads the header, fills a new object by position, skips positions it does not
 * know, and lowers the depth before returning. A member's position is its wire identity, so
 * Serialize order and Deserialize case numbers must always change together.
 */
namespace MessagePack.Formatters.API
{
    /// <summary>
    /// Maps API_County to a three-element array [ID, Title, Cities]. For example, ID 12, Title
    /// "North" and Cities null are written as the array [12, "North", nil]. API_ProvinceFormatter
    /// reaches this formatter through the resolver when it writes a province's counties.
    /// </summary>
    public sealed class API_CountyFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.API_County>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.API_County value, global::MessagePack.MessagePackSerializerOptions options)
        {
            // A null county becomes one nil token with no array header. Deserialize sees that
            // token through TryReadNil and returns null, so null round-trips.
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            // The resolver is read once and reused for every non-primitive member below.
            // GetFormatterWithVerify throws if the resolver has no formatter registered for the
            // requested type.
            var formatterResolver = options.Resolver;
            // The header count must equal the number of values written after it. If a member were
            // added without raising this number, every later value in the surrounding stream would
            // be read as belonging to the wrong slot.
            writer.WriteArrayHeader(3);
            // ID goes out in the smallest MessagePack integer encoding for its value, so an ID
            // below 128 takes one byte. Case 0 reads it back with ReadInt32, which throws if the
            // stored integer does not fit in 32 bits.
            writer.Write(value.ID);
            // A null Title is written as nil by the string formatter and read back as null in case
            // 1.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Title, options);
            // Cities goes through the resolver's API_City[] formatter, which writes its own array
            // header and then one element per city. A null array is written as nil.
            formatterResolver.GetFormatterWithVerify<global::API.API_City[]>().Serialize(ref writer, value.Cities, options);
        }

        public global::API.API_County Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            // TryReadNil consumes the token only when it is nil. Otherwise the reader stays on the
            // array header read below.
            if (reader.TryReadNil())
            {
                return null;
            }

            // DepthStep raises reader.Depth and throws once the depth passes the configured
            // maximum object graph depth. Every nested county and city read through these
            // formatters steps again, which bounds recursion. The matching decrement comes just
            // before the return.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            // The loop bound comes from the data, not from the count Serialize writes. Arrays from
            // a peer with fewer or more members therefore still load.
            var length = reader.ReadArrayHeader();
            // Members missing from a short array keep whatever the parameterless constructor
            // leaves in them. For example, a one-element array [7] yields ID 7, with Title and
            // Cities untouched.
            var result = new global::API.API_County();

            for (int i = 0; i < length; i++)
            {
                // Each case number is the position Serialize gave that member. Renumbering a case
                // without changing Serialize would put values into the wrong members.
                switch (i)
                {
                    case 0:
                        // The value is read as a 32-bit integer regardless of how compactly it was
                        // encoded.
                        result.ID = reader.ReadInt32();
                        break;
                    case 1:
                        result.Title = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        // Decoding the city array also runs DepthStep inside each city's
                        // formatter, so a county's cities count one level deeper than the county.
                        result.Cities = formatterResolver.GetFormatterWithVerify<global::API.API_City[]>().Deserialize(ref reader, options);
                        break;
                    // A position past the known members is skipped whole, including any nested
                    // arrays or maps, so the reader ends up on the next element. A four-element
                    // array fills the first three members and discards the fourth.
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This undoes the DepthStep above, so the next object read at the same level starts
            // from the same depth. It is reached only when the loop finishes without an exception.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps API_Province to [ID, Title, Counties]. The layout is the same as a county's, but its
    /// third slot holds counties, each of which carries its own city array. A whole province tree
    /// is therefore written as nested arrays in one pass.
    /// </summary>
    public sealed class API_ProvinceFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.API_Province>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.API_Province value, global::MessagePack.MessagePackSerializerOptions options)
        {
            // A null province is written as one nil. It is not an empty array, so a reader can
            // tell "no province" from "province with no data".
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 3 must match the three values written below.
            writer.WriteArrayHeader(3);
            // ID uses the smallest fitting integer encoding. It is read back with ReadInt32, which
            // accepts any encoding of a value in 32-bit range.
            writer.Write(value.ID);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Title, options);
            // Counties is written through the resolver's API_County[] formatter. That formatter
            // uses API_CountyFormatter for each element when the resolver maps API_County to it. A
            // null array becomes nil.
            formatterResolver.GetFormatterWithVerify<global::API.API_County[]>().Serialize(ref writer, value.Counties, options);
        }

        public global::API.API_Province Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // The province steps depth here, and each county it contains steps again in
            // API_CountyFormatter. A province holding counties with cities therefore reaches at
            // least two levels deeper than the province itself.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            // The element count comes from the data, so a province written with only [ID, Title]
            // loads with Counties left at its constructed value.
            var length = reader.ReadArrayHeader();
            var result = new global::API.API_Province();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.ID = reader.ReadInt32();
                        break;
                    case 1:
                        result.Title = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        // Each county in the array is decoded by the resolver's county formatter,
                        // which returns null for a nil element.
                        result.Counties = formatterResolver.GetFormatterWithVerify<global::API.API_County[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        // Unknown trailing positions are skipped so newer peers can send extra
                        // province members without breaking this reader.
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep at the top of the method.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps APIAdsVideoRewardPayload to the four-element array [ValidationId, WorldId, Money,
    /// Item]. The two strings and the nullable enum go through the resolver, and Money is written
    /// directly as an integer.
    /// </summary>
    public sealed class APIAdsVideoRewardPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.APIAdsVideoRewardPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.APIAdsVideoRewardPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 4 matches the four members written below and cases 0 to 3 in Deserialize.
            writer.WriteArrayHeader(4);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ValidationId, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.WorldId, options);
            // Money is read back with ReadInt64, so amounts beyond 32-bit range survive. For
            // example, 5000000000 is stored as a 64-bit integer and read intact.
            writer.Write(value.Money);
            // Item is a nullable InventoryItemType. Its formatter writes nil when there is no
            // value and otherwise the enum, and case 3 turns nil back into null.
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItemType?>().Serialize(ref writer, value.Item, options);
        }

        public global::API.APIAdsVideoRewardPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // DepthStep limits nesting depth for this object as for every other formatter here.
            // The counterpart decrement comes just before the return.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.APIAdsVideoRewardPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Cases 0 and 1 both use the string formatter. A nil element gives a null
                        // string.
                        result.ValidationId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.WorldId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        // ReadInt64 accepts any MessagePack integer that fits in 64 bits, so a
                        // small amount written in one byte still reads correctly.
                        result.Money = reader.ReadInt64();
                        break;
                    case 3:
                        // A nil at position 3 yields a null Item rather than the enum's zero
                        // value.
                        result.Item = formatterResolver.GetFormatterWithVerify<global::API.InventoryItemType?>().Deserialize(ref reader, options);
                        break;
                    default:
                        // Anything past position 3 is skipped.
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiAgeWorldPayload to the one-element array [Id]. Even with a single member the value
    /// is wrapped in an array, so extra trailing positions from another peer fall to the default
    /// case and are skipped.
    /// </summary>
    public sealed class ApiAgeWorldPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiAgeWorldPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiAgeWorldPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // Exactly one element follows the header.
            writer.WriteArrayHeader(1);
            // A null Id is written as nil and read back as null.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Id, options);
        }

        public global::API.ApiAgeWorldPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            // An empty array (length 0) gives an object whose Id keeps its constructed value.
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiAgeWorldPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Position 0 is the only one this formatter assigns.
                        result.Id = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiAgeWorldResponse to [World, Inventory]. Both members are resolved types: a
    /// ClientWorld object and an InventoryItem array. ApiReadWorldDataResponse and
    /// ApiTradeInventoryResponse use the same layout.
    /// </summary>
    public sealed class ApiAgeWorldResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiAgeWorldResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiAgeWorldResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            // World is written by whatever ClientWorld formatter the resolver returns. A null
            // World becomes nil only if that formatter does so.
            formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Serialize(ref writer, value.World, options);
            // The inventory array formatter writes its own header and one element per item.
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Serialize(ref writer, value.Inventory, options);
        }

        public global::API.ApiAgeWorldResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // Nested World and inventory items are read inside this depth level, so their own
            // DepthStep calls count from here.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiAgeWorldResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.World = formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // A nil at position 1 yields a null Inventory from the array formatter.
                        result.Inventory = formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep above.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiBuyStocksPayload to [WorldId, StockId, Qty, EventId, Price]. The layout is identical
    /// to ApiSellStocksPayload, so the same bytes decode as either type.
    /// </summary>
    public sealed class ApiBuyStocksPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiBuyStocksPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiBuyStocksPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 5 matches the five values below.
            writer.WriteArrayHeader(5);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.WorldId, options);
            writer.Write(value.StockId);
            // Qty is the only 64-bit integer here: case 2 uses ReadInt64, while StockId and
            // EventId use ReadInt32. A quantity of 3000000000 reads back, but the same number at
            // position 1 would make ReadInt32 throw.
            writer.Write(value.Qty);
            writer.Write(value.EventId);
            // Price is written directly. Case 4 reads it with ReadSingle, so on the way in the
            // value passes through single precision.
            writer.Write(value.Price);
        }

        public global::API.ApiBuyStocksPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // Depth is stepped even though every member here is flat. This keeps the enter/leave
            // pairing identical across all formatters.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiBuyStocksPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.WorldId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // ReadInt32 throws OverflowException when the stored integer is outside
                        // 32-bit range.
                        result.StockId = reader.ReadInt32();
                        break;
                    case 2:
                        result.Qty = reader.ReadInt64();
                        break;
                    case 3:
                        result.EventId = reader.ReadInt32();
                        break;
                    case 4:
                        // ReadSingle gives a 32-bit float.
                        result.Price = reader.ReadSingle();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This restores the depth raised at the start.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiDoServerActionPayload to [Id, ServerActionIndex, ViewedAds, AdsValidation]. The two
    /// strings go through the resolver, and the index and flag are written directly.
    /// </summary>
    public sealed class ApiDoServerActionPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiDoServerActionPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiDoServerActionPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 4 covers the four members below.
            writer.WriteArrayHeader(4);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Id, options);
            // ServerActionIndex is written as a plain integer and read back with ReadInt32.
            writer.Write(value.ServerActionIndex);
            // ViewedAds becomes a MessagePack true or false. ReadBoolean in case 2 throws if the
            // element is anything else, such as nil or 0.
            writer.Write(value.ViewedAds);
            // AdsValidation may be null; it is written as nil and read back as null.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.AdsValidation, options);
        }

        public global::API.ApiDoServerActionPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiDoServerActionPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Id = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // The integer is read in 32-bit range.
                        result.ServerActionIndex = reader.ReadInt32();
                        break;
                    case 2:
                        result.ViewedAds = reader.ReadBoolean();
                        break;
                    case 3:
                        // Position 3 is the last known slot, and anything later is skipped.
                        result.AdsValidation = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiDoServerActionResponse to [World, CloseActionsDialog].
    /// ApiDoServerEventActionResponse has the same wire shape, so each formatter can read the
    /// other's bytes.
    /// </summary>
    public sealed class ApiDoServerActionResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiDoServerActionResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiDoServerActionResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            // World is delegated to the resolver's ClientWorld formatter.
            formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Serialize(ref writer, value.World, options);
            // The flag is written as a MessagePack boolean.
            writer.Write(value.CloseActionsDialog);
        }

        public global::API.ApiDoServerActionResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            // A one-element array leaves CloseActionsDialog at its constructed value.
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiDoServerActionResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.World = formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // ReadBoolean throws if position 1 is not a boolean.
                        result.CloseActionsDialog = reader.ReadBoolean();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiDoServerEventActionPayload to [Id, ServerNotificationIndex, Option]. Both numeric
    /// members are read with ReadByte, so the range that survives a round trip is 0 to 255.
    /// </summary>
    public sealed class ApiDoServerEventActionPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiDoServerEventActionPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiDoServerEventActionPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 3 covers Id and the two small integers.
            writer.WriteArrayHeader(3);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Id, options);
            // The two values are written as compact integers. A value up to 127 takes one byte on
            // the wire.
            writer.Write(value.ServerNotificationIndex);
            writer.Write(value.Option);
        }

        public global::API.ApiDoServerEventActionPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiDoServerEventActionPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Id = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // ReadByte throws OverflowException for a stored value outside 0 to 255.
                        // For example, 300 at this position fails.
                        result.ServerNotificationIndex = reader.ReadByte();
                        break;
                    case 2:
                        // Option has the same 0 to 255 range as case 1.
                        result.Option = reader.ReadByte();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This restores the depth raised at the top.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiDoServerEventActionResponse to [world, CloseActionsDialog], using the member name
    /// world as declared. The wire form is the same as ApiDoServerActionResponse's.
    /// </summary>
    public sealed class ApiDoServerEventActionResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiDoServerEventActionResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiDoServerEventActionResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            // The resolver's ClientWorld formatter writes position 0.
            formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Serialize(ref writer, value.world, options);
            // The boolean is at position 1.
            writer.Write(value.CloseActionsDialog);
        }

        public global::API.ApiDoServerEventActionResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiDoServerEventActionResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // The nested world is decoded within this object's depth level.
                        result.world = formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // ReadBoolean throws on a non-boolean element.
                        result.CloseActionsDialog = reader.ReadBoolean();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiGenerateWorldPayload to a seven-element array: [FirstName, LastName, Gender, CityId,
    /// AvatarId, RaceId, CustomMode]. The names and the Gender enum go through the resolver, and
    /// the rest are written directly.
    /// </summary>
    public sealed class ApiGenerateWorldPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiGenerateWorldPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiGenerateWorldPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 7 must match the seven values below and cases 0 to 6.
            writer.WriteArrayHeader(7);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.FirstName, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.LastName, options);
            // Gender goes through the resolver, so its wire form is whatever that resolver's enum
            // formatter produces.
            formatterResolver.GetFormatterWithVerify<global::API.Gender>().Serialize(ref writer, value.Gender, options);
            writer.Write(value.CityId);
            writer.Write(value.AvatarId);
            // RaceId is read back with ReadInt16, so only values from -32768 to 32767 survive
            // decoding.
            writer.Write(value.RaceId);
            // CustomMode is a boolean at the last position.
            writer.Write(value.CustomMode);
        }

        public global::API.ApiGenerateWorldPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiGenerateWorldPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Cases 0 and 1 are strings. A nil gives a null name.
                        result.FirstName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.LastName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        result.Gender = formatterResolver.GetFormatterWithVerify<global::API.Gender>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        // CityId and AvatarId are both read as 32-bit integers.
                        result.CityId = reader.ReadInt32();
                        break;
                    case 4:
                        result.AvatarId = reader.ReadInt32();
                        break;
                    case 5:
                        // ReadInt16 throws OverflowException for values outside 16-bit range. For
                        // example, 40000 at position 5 fails.
                        result.RaceId = reader.ReadInt16();
                        break;
                    case 6:
                        // The trailing flag is read as a boolean.
                        result.CustomMode = reader.ReadBoolean();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiGenerateWorldResponse to five positions: [Id, World, WorldName, nil, Inventory].
    /// Position 3 is left empty so Inventory stays at position 4.
    /// </summary>
    public sealed class ApiGenerateWorldResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiGenerateWorldResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiGenerateWorldResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 5 includes the empty slot at position 3.
            writer.WriteArrayHeader(5);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Id, options);
            // World goes through the resolver's ClientWorld formatter.
            formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Serialize(ref writer, value.World, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.WorldName, options);
            // A nil is written at position 3 with no member behind it. This keeps Inventory at
            // position 4, where case 4 of Deserialize expects it.
            writer.WriteNil();
            // Inventory fills position 4.
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Serialize(ref writer, value.Inventory, options);
        }

        public global::API.ApiGenerateWorldResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            // A four-element array from another writer would end before Inventory, leaving it at
            // its constructed value.
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiGenerateWorldResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Id = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.World = formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        // Position 2 holds the world name string.
                        result.WorldName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    // There is no case 3, so whatever sits at position 3 falls to the default
                    // branch and is skipped. In [id, world, name, nil, items], the nil is
                    // discarded and items go into Inventory.
                    case 4:
                        result.Inventory = formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiGetAppInfoResponse to eight positions: two version integers, a hint string array,
    /// three message strings, an avatar array and a country array. The integers are written
    /// directly, and everything else goes through the resolver.
    /// </summary>
    public sealed class ApiGetAppInfoResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiGetAppInfoResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiGetAppInfoResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 8 must match the eight values below and cases 0 to 7.
            writer.WriteArrayHeader(8);
            // Both version numbers are written as plain integers and read back with ReadInt32.
            writer.Write(value.AvailableVersion);
            writer.Write(value.MinimumWorkingVersion);
            // Hints is a string array. A null array is written as nil, and an array containing
            // null strings writes nil for those elements.
            formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, value.Hints, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.InfoMessage, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.InfoUrl, options);
            // MaintenanceMessage is the last of three consecutive string slots, at positions 3, 4
            // and 5.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.MaintenanceMessage, options);
            // ProfileAvatars is written element by element through the resolver's
            // ClientProfileAvatar formatter.
            formatterResolver.GetFormatterWithVerify<global::API.ClientProfileAvatar[]>().Serialize(ref writer, value.ProfileAvatars, options);
            // GeoData uses the resolver's API_Country[] formatter at the last position.
            formatterResolver.GetFormatterWithVerify<global::API.API_Country[]>().Serialize(ref writer, value.GeoData, options);
        }

        public global::API.ApiGetAppInfoResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiGetAppInfoResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // A version value outside 32-bit range makes ReadInt32 throw.
                        result.AvailableVersion = reader.ReadInt32();
                        break;
                    case 1:
                        result.MinimumWorkingVersion = reader.ReadInt32();
                        break;
                    case 2:
                        // The string array is decoded by the resolver's array formatter. Nil gives
                        // null.
                        result.Hints = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        result.InfoMessage = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 4:
                        result.InfoUrl = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 5:
                        result.MaintenanceMessage = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 6:
                        // Each avatar element is decoded by the resolver's ClientProfileAvatar
                        // formatter.
                        result.ProfileAvatars = formatterResolver.GetFormatterWithVerify<global::API.ClientProfileAvatar[]>().Deserialize(ref reader, options);
                        break;
                    case 7:
                        // Countries are decoded inside this depth level, so any nested geography
                        // data counts from here.
                        result.GeoData = formatterResolver.GetFormatterWithVerify<global::API.API_Country[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiGetCustomGameDataResponse to [Male, Female, Countries]. The first two are arrays of
    /// (string, int, short) tuples, and the third is a country array.
    /// </summary>
    public sealed class ApiGetCustomGameDataResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiGetCustomGameDataResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiGetCustomGameDataResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(3);
            // Each tuple is written by the resolver's ValueTuple formatter, which with the
            // standard resolver writes it as a three-element array. For example, ("A", 4, 2)
            // becomes ["A", 4, 2], and Male becomes an array of such arrays.
            formatterResolver.GetFormatterWithVerify<global::System.ValueTuple<string, int, short>[]>().Serialize(ref writer, value.Male, options);
            // Female uses the same tuple layout as Male.
            formatterResolver.GetFormatterWithVerify<global::System.ValueTuple<string, int, short>[]>().Serialize(ref writer, value.Female, options);
            // Countries is written by the resolver's API_Country[] formatter.
            formatterResolver.GetFormatterWithVerify<global::API.API_Country[]>().Serialize(ref writer, value.Countries, options);
        }

        public global::API.ApiGetCustomGameDataResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiGetCustomGameDataResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // The short inside each tuple has to fit 16 bits when the tuple formatter
                        // reads it back.
                        result.Male = formatterResolver.GetFormatterWithVerify<global::System.ValueTuple<string, int, short>[]>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.Female = formatterResolver.GetFormatterWithVerify<global::System.ValueTuple<string, int, short>[]>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        // Country data is read within this object's depth level.
                        result.Countries = formatterResolver.GetFormatterWithVerify<global::API.API_Country[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiGetRandomCharactersResponse to the one-element array [Characters]. The whole payload
    /// is one Random_Character array handled by the resolver.
    /// </summary>
    public sealed class ApiGetRandomCharactersResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiGetRandomCharactersResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiGetRandomCharactersResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(1);
            // A null Characters array is written as nil. An empty array is written as a
            // zero-length array, so the reader can tell the two apart.
            formatterResolver.GetFormatterWithVerify<global::API.Random_Character[]>().Serialize(ref writer, value.Characters, options);
        }

        public global::API.ApiGetRandomCharactersResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiGetRandomCharactersResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Each character element is decoded by the resolver's Random_Character
                        // formatter.
                        result.Characters = formatterResolver.GetFormatterWithVerify<global::API.Random_Character[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiImmigratePayload to [WorldId, DestinationCityId]. It has the same first two slots as
    /// ApiTravelPayload.
    /// </summary>
    public sealed class ApiImmigratePayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiImmigratePayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiImmigratePayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.WorldId, options);
            // The city id is written as a plain integer and read back with ReadInt32.
            writer.Write(value.DestinationCityId);
        }

        public global::API.ApiImmigratePayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiImmigratePayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // A nil WorldId reads back as null.
                        result.WorldId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // A city id outside 32-bit range makes ReadInt32 throw.
                        result.DestinationCityId = reader.ReadInt32();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiOpenLootBoxPayload to [LootBoxType], using a non-nullable InventoryItemType.
    /// APIAdsVideoRewardPayload.Item, by contrast, is nullable.
    /// </summary>
    public sealed class ApiOpenLootBoxPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiOpenLootBoxPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiOpenLootBoxPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(1);
            // The enum's wire form depends on the enum formatter the resolver returns.
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItemType>().Serialize(ref writer, value.LootBoxType, options);
        }

        public global::API.ApiOpenLootBoxPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiOpenLootBoxPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Position 0 is decoded by the same resolver-supplied enum formatter that
                        // wrote it.
                        result.LootBoxType = formatterResolver.GetFormatterWithVerify<global::API.InventoryItemType>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiOpenLootBoxResponse to [Inventory]. The fortune wheel, refill elixir and purchase
    /// proceed responses use the same one-slot layout.
    /// </summary>
    public sealed class ApiOpenLootBoxResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiOpenLootBoxResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiOpenLootBoxResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(1);
            // A null Inventory is written as nil.
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Serialize(ref writer, value.Inventory, options);
        }

        public global::API.ApiOpenLootBoxResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiOpenLootBoxResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // The inventory array is rebuilt element by element through the resolver's
                        // InventoryItem formatter.
                        result.Inventory = formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiPlayFortuneWheelResponse to [Inventory]. Its bytes are interchangeable with the
    /// other single-inventory responses in this namespace.
    /// </summary>
    public sealed class ApiPlayFortuneWheelResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiPlayFortuneWheelResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiPlayFortuneWheelResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(1);
            // Only the inventory array is written.
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Serialize(ref writer, value.Inventory, options);
        }

        public global::API.ApiPlayFortuneWheelResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiPlayFortuneWheelResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Position 0 is the inventory array, and extra positions are skipped.
                        result.Inventory = formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiPurchasesClientErrorPayload to [Id, Error]. Both are strings, and either may be null
    /// and travel as nil.
    /// </summary>
    public sealed class ApiPurchasesClientErrorPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiPurchasesClientErrorPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiPurchasesClientErrorPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 2 matches the two strings below.
            writer.WriteArrayHeader(2);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Id, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Error, options);
        }

        public global::API.ApiPurchasesClientErrorPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiPurchasesClientErrorPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Id = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // Position 1 holds the error text.
                        result.Error = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiPurchasesInitPayload to [SKU, StoreId]. StoreId is a small integer read with
    /// ReadInt16.
    /// </summary>
    public sealed class ApiPurchasesInitPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiPurchasesInitPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiPurchasesInitPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.SKU, options);
            // StoreId is written directly as an integer.
            writer.Write(value.StoreId);
        }

        public global::API.ApiPurchasesInitPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiPurchasesInitPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.SKU = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // ReadInt16 limits StoreId to -32768 to 32767 on the way in. Anything
                        // larger throws OverflowException.
                        result.StoreId = reader.ReadInt16();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiPurchasesInitResponse to [id], using the member name id as declared.
    /// </summary>
    public sealed class ApiPurchasesInitResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiPurchasesInitResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiPurchasesInitResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(1);
            // A null id is written as nil.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.id, options);
        }

        public global::API.ApiPurchasesInitResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiPurchasesInitResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // The string is read back at position 0.
                        result.id = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiPurchasesProceedPayload to [Ids, Tokens], two string arrays. Each is written with
    /// its own header and length. Nothing here relates one array's length to the other's.
    /// </summary>
    public sealed class ApiPurchasesProceedPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiPurchasesProceedPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiPurchasesProceedPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            // Ids is written as a string array, or as nil when null.
            formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, value.Ids, options);
            // Tokens follows at position 1 with its own element count.
            formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, value.Tokens, options);
        }

        public global::API.ApiPurchasesProceedPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiPurchasesProceedPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Each array is decoded independently by the resolver's string-array
                        // formatter.
                        result.Ids = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.Tokens = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiPurchasesProceedResponse to [Inventory], the same single-inventory layout as the
    /// loot box response.
    /// </summary>
    public sealed class ApiPurchasesProceedResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiPurchasesProceedResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiPurchasesProceedResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(1);
            // The resolver writes the inventory array.
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Serialize(ref writer, value.Inventory, options);
        }

        public global::API.ApiPurchasesProceedResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiPurchasesProceedResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // The inventory is read from position 0.
                        result.Inventory = formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiReadWorldDataPayload to [Id]. It has the same shape as ApiAgeWorldPayload, so the
    /// same bytes decode as either type.
    /// </summary>
    public sealed class ApiReadWorldDataPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiReadWorldDataPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiReadWorldDataPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(1);
            // A null Id is written as nil.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Id, options);
        }

        public global::API.ApiReadWorldDataPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiReadWorldDataPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Position 0 becomes Id, and other positions are skipped.
                        result.Id = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiReadWorldDataResponse to [World, Inventory], the same layout as ApiAgeWorldResponse.
    /// </summary>
    public sealed class ApiReadWorldDataResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiReadWorldDataResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiReadWorldDataResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            // World is handed to the resolver's ClientWorld formatter.
            formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Serialize(ref writer, value.World, options);
            // Inventory is written at position 1.
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Serialize(ref writer, value.Inventory, options);
        }

        public global::API.ApiReadWorldDataResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiReadWorldDataResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // The nested world is read at one depth level below this response.
                        result.World = formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.Inventory = formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiRefillElixirResponse to [Inventory], another single-inventory response.
    /// </summary>
    public sealed class ApiRefillElixirResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiRefillElixirResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiRefillElixirResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(1);
            // Only the inventory array is written.
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Serialize(ref writer, value.Inventory, options);
        }

        public global::API.ApiRefillElixirResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiRefillElixirResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Position 0 is read as the inventory array.
                        result.Inventory = formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiRegisterPayload to nine positions: two challenge strings, a DeviceInfo object, an
    /// AppStore value from the global namespace, and five UTM strings. Every member goes through
    /// the resolver.
    /// </summary>
    public sealed class ApiRegisterPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiRegisterPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiRegisterPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 9 matches the nine values below and cases 0 to 8.
            writer.WriteArrayHeader(9);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ChallengeId, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ChallengeA, options);
            // Device is a nested object written by the resolver's DeviceInfo formatter.
            formatterResolver.GetFormatterWithVerify<global::API.DeviceInfo>().Serialize(ref writer, value.Device, options);
            // AppStore is declared outside the API namespace, but it is still resolved through the
            // same resolver.
            formatterResolver.GetFormatterWithVerify<global::AppStore>().Serialize(ref writer, value.Store, options);
            // The five UTM strings fill positions 4 to 8 in this order. Each may be null and is
            // written as nil.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.UTMSource, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.UTMMedium, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.UTMCampaign, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.UTMTerm, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.UTMContent, options);
        }

        public global::API.ApiRegisterPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiRegisterPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.ChallengeId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.ChallengeA = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        // The nested device object is decoded at one depth level below this
                        // payload.
                        result.Device = formatterResolver.GetFormatterWithVerify<global::API.DeviceInfo>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        // Position 3 is decoded by the resolver's AppStore formatter.
                        result.Store = formatterResolver.GetFormatterWithVerify<global::AppStore>().Deserialize(ref reader, options);
                        break;
                    case 4:
                        result.UTMSource = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 5:
                        result.UTMMedium = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 6:
                        result.UTMCampaign = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 7:
                        result.UTMTerm = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 8:
                        // Position 8 is the last known slot.
                        result.UTMContent = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiRegisterResponse to [PermanentToken, TemporaryToken, TokenExpireTime]. The two
    /// strings are followed by a DateTime.
    /// </summary>
    public sealed class ApiRegisterResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiRegisterResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiRegisterResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(3);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.PermanentToken, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.TemporaryToken, options);
            // The DateTime's wire form depends on the resolver's DateTime formatter. With the
            // standard one it is a MessagePack timestamp extension.
            formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Serialize(ref writer, value.TokenExpireTime, options);
        }

        public global::API.ApiRegisterResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiRegisterResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.PermanentToken = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.TemporaryToken = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        // The expiry is read back through the same resolver-supplied DateTime
                        // formatter that wrote it.
                        result.TokenExpireTime = formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiRenewPayload to [PermanentToken]. The same string appears at position 0 of
    /// ApiRegisterResponse.
    /// </summary>
    public sealed class ApiRenewPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiRenewPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiRenewPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(1);
            // A null token is written as nil.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.PermanentToken, options);
        }

        public global::API.ApiRenewPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiRenewPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Position 0 is read as the token string.
                        result.PermanentToken = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiRenewResponse to [TemporaryToken, TokenExpireTime]. These are the last two members
    /// of ApiRegisterResponse, shifted down one position.
    /// </summary>
    public sealed class ApiRenewResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiRenewResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiRenewResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.TemporaryToken, options);
            // The DateTime uses the resolver's formatter, as in ApiRegisterResponse.
            formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Serialize(ref writer, value.TokenExpireTime, options);
        }

        public global::API.ApiRenewResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiRenewResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.TemporaryToken = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // The expiry is read at position 1 here, but at position 2 in
                        // ApiRegisterResponse.
                        result.TokenExpireTime = formatterResolver.GetFormatterWithVerify<global::System.DateTime>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiRequestRegisterChallengeResponse to [ChallengeId, ChallengeQ]. ChallengeId also
    /// appears at position 0 of ApiRegisterPayload.
    /// </summary>
    public sealed class ApiRequestRegisterChallengeResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiRequestRegisterChallengeResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiRequestRegisterChallengeResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ChallengeId, options);
            // ChallengeQ is the second string.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ChallengeQ, options);
        }

        public global::API.ApiRequestRegisterChallengeResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiRequestRegisterChallengeResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.ChallengeId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // Position 1 fills ChallengeQ.
                        result.ChallengeQ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiSellStocksPayload to [WorldId, StockId, Qty, EventId, Price], the same layout and
    /// integer widths as ApiBuyStocksPayload.
    /// </summary>
    public sealed class ApiSellStocksPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiSellStocksPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiSellStocksPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(5);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.WorldId, options);
            writer.Write(value.StockId);
            // Qty is read back as a 64-bit integer, and StockId and EventId as 32-bit integers.
            writer.Write(value.Qty);
            writer.Write(value.EventId);
            // Price passes through single precision when case 4 reads it with ReadSingle.
            writer.Write(value.Price);
        }

        public global::API.ApiSellStocksPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiSellStocksPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.WorldId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.StockId = reader.ReadInt32();
                        break;
                    case 2:
                        // ReadInt64 takes any integer encoding that fits 64 bits.
                        result.Qty = reader.ReadInt64();
                        break;
                    case 3:
                        result.EventId = reader.ReadInt32();
                        break;
                    case 4:
                        // The value is read as a 32-bit float.
                        result.Price = reader.ReadSingle();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiSetAvatarPayload to [Color, AvatarId]. Both members are integers written directly.
    /// </summary>
    public sealed class ApiSetAvatarPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiSetAvatarPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiSetAvatarPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            // No resolver is fetched here because both members are written by the writer itself.
            writer.WriteArrayHeader(2);
            // Color is a plain integer read back with ReadInt32. For example, 16777215 fits easily
            // in 32 bits.
            writer.Write(value.Color);
            writer.Write(value.AvatarId);
        }

        public global::API.ApiSetAvatarPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            // Deserialize likewise needs no resolver; it only reads integers.
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiSetAvatarPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Color = reader.ReadInt32();
                        break;
                    case 1:
                        // AvatarId is read in 32-bit range.
                        result.AvatarId = reader.ReadInt32();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiSetRefCodePayload to [RefCode], an unsigned 32-bit value read with ReadUInt32.
    /// </summary>
    public sealed class ApiSetRefCodePayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiSetRefCodePayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiSetRefCodePayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            writer.WriteArrayHeader(1);
            // RefCode is written as an integer with no resolver involved.
            writer.Write(value.RefCode);
        }

        public global::API.ApiSetRefCodePayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiSetRefCodePayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // ReadUInt32 accepts 0 to 4294967295 and throws OverflowException on a
                        // negative value. ApiUserDataResponse reads OwnRefCode with ReadInt32
                        // instead, so a code above 2147483647 reads here but not there.
                        result.RefCode = reader.ReadUInt32();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiSetRefCodeResponse to [Success], a single boolean.
    /// </summary>
    public sealed class ApiSetRefCodeResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiSetRefCodeResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiSetRefCodeResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            writer.WriteArrayHeader(1);
            // The flag is written directly as true or false.
            writer.Write(value.Success);
        }

        public global::API.ApiSetRefCodeResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiSetRefCodeResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // ReadBoolean throws if position 0 holds anything other than a boolean.
                        result.Success = reader.ReadBoolean();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiSetUsernamePayload to [Username].
    /// </summary>
    public sealed class ApiSetUsernamePayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiSetUsernamePayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiSetUsernamePayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(1);
            // A null Username is written as nil and read back as null.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Username, options);
        }

        public global::API.ApiSetUsernamePayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiSetUsernamePayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Position 0 fills Username.
                        result.Username = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiSetUsernameResponse to [IsDuplicate, IsValid]. Both are booleans written without the
    /// resolver.
    /// </summary>
    public sealed class ApiSetUsernameResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiSetUsernameResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiSetUsernameResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            writer.WriteArrayHeader(2);
            // IsDuplicate comes first and IsValid second. Swapping these two lines without
            // swapping the cases would exchange the flags on the wire.
            writer.Write(value.IsDuplicate);
            writer.Write(value.IsValid);
        }

        public global::API.ApiSetUsernameResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiSetUsernameResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.IsDuplicate = reader.ReadBoolean();
                        break;
                    case 1:
                        // Position 1 is IsValid.
                        result.IsValid = reader.ReadBoolean();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiTakeTestPayload to [Id, Answers]. Answers is an array of nullable bytes, so
    /// individual answers can be missing.
    /// </summary>
    public sealed class ApiTakeTestPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiTakeTestPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiTakeTestPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Id, options);
            // Each element is written as a small integer or as nil. For example, answers 3, none
            // and 1 become [3, nil, 1].
            formatterResolver.GetFormatterWithVerify<byte?[]>().Serialize(ref writer, value.Answers, options);
        }

        public global::API.ApiTakeTestPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiTakeTestPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Id = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // Nil elements come back as null entries. A numeric element above 255
                        // would fail when read as a byte.
                        result.Answers = formatterResolver.GetFormatterWithVerify<byte?[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiTakeTestResponse to four positions: [World, nil, TotalQuestions, CorrectAnswers].
    /// Position 1 carries no member.
    /// </summary>
    public sealed class ApiTakeTestResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiTakeTestResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiTakeTestResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 4 includes the empty slot at position 1.
            writer.WriteArrayHeader(4);
            formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Serialize(ref writer, value.World, options);
            // A nil is written at position 1 so the two counters stay at positions 2 and 3, where
            // Deserialize expects them.
            writer.WriteNil();
            writer.Write(value.TotalQuestions);
            // CorrectAnswers is written last and read back as a byte.
            writer.Write(value.CorrectAnswers);
        }

        public global::API.ApiTakeTestResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiTakeTestResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.World = formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Deserialize(ref reader, options);
                        break;
                    // There is no case 1, so position 1 is skipped by the default branch. In
                    // [world, nil, 10, 7], the nil is discarded, TotalQuestions becomes 10 and
                    // CorrectAnswers becomes 7.
                    case 2:
                        // ReadByte limits both counters to 0 to 255.
                        result.TotalQuestions = reader.ReadByte();
                        break;
                    case 3:
                        result.CorrectAnswers = reader.ReadByte();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiTradeInventoryPayload to [WorldId, Type], where Type is a TradeType enum resolved
    /// through the resolver.
    /// </summary>
    public sealed class ApiTradeInventoryPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiTradeInventoryPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiTradeInventoryPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.WorldId, options);
            // The enum's wire form follows the resolver's TradeType formatter.
            formatterResolver.GetFormatterWithVerify<global::API.TradeType>().Serialize(ref writer, value.Type, options);
        }

        public global::API.ApiTradeInventoryPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiTradeInventoryPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.WorldId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // Position 1 is decoded by the same resolver-supplied enum formatter.
                        result.Type = formatterResolver.GetFormatterWithVerify<global::API.TradeType>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiTradeInventoryResponse to [World, Inventory], the same layout as ApiAgeWorldResponse
    /// and ApiReadWorldDataResponse.
    /// </summary>
    public sealed class ApiTradeInventoryResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiTradeInventoryResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiTradeInventoryResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            // World goes through the resolver's ClientWorld formatter.
            formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Serialize(ref writer, value.World, options);
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Serialize(ref writer, value.Inventory, options);
        }

        public global::API.ApiTradeInventoryResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiTradeInventoryResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.World = formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // Inventory is read from position 1.
                        result.Inventory = formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiTravelPayload to [WorldId, DestinationCityId, Type, Companion]. The first two slots
    /// match ApiImmigratePayload, and the last two are byte-range integers.
    /// </summary>
    public sealed class ApiTravelPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiTravelPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiTravelPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 4 matches the four values below.
            writer.WriteArrayHeader(4);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.WorldId, options);
            writer.Write(value.DestinationCityId);
            // Type and Companion are written as plain integers and read back with ReadByte.
            writer.Write(value.Type);
            writer.Write(value.Companion);
        }

        public global::API.ApiTravelPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiTravelPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.WorldId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.DestinationCityId = reader.ReadInt32();
                        break;
                    case 2:
                        // ReadByte throws for values outside 0 to 255.
                        result.Type = reader.ReadByte();
                        break;
                    case 3:
                        // Companion has the same byte range.
                        result.Companion = reader.ReadByte();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ApiUserDataResponse to 23 positions covering profile strings, counters, inventory,
    /// timers, settings, leaderboard, test samples, store items, referral data, purchased avatars,
    /// a promotion and stock data. Simple numbers and flags are written directly, and everything
    /// else goes through the resolver.
    /// </summary>
    public sealed class ApiUserDataResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiUserDataResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiUserDataResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 23 must match the 23 values below and cases 0 to 22. Adding a member means
            // raising this count and adding case 23.
            writer.WriteArrayHeader(23);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Username, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Avatar, options);
            // Score and Achievements are written as plain integers and read back with ReadInt32.
            writer.Write(value.Score);
            writer.Write(value.Achievements);
            // Inventory sits at position 4 here, after the two strings and two counters. Other
            // responses place it at position 0 or 1.
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Serialize(ref writer, value.Inventory, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CurrentWorldId, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CurrentWorldName, options);
            // AvatarBackgroundColor is a 32-bit integer, like ApiSetAvatarPayload.Color.
            writer.Write(value.AvatarBackgroundColor);
            // Inbox is read back with ReadInt16, so counts above 32767 fail to decode.
            writer.Write(value.Inbox);
            // Both timers go through the resolver's TimeSpan formatter. With the standard resolver
            // a TimeSpan is written as its tick count, so one second is 10000000.
            formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Serialize(ref writer, value.NextFortuneWheel, options);
            formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Serialize(ref writer, value.NextElixirRefill, options);
            // Settings is a nested SettingsData object written by the resolver.
            formatterResolver.GetFormatterWithVerify<global::API.SettingsData>().Serialize(ref writer, value.Settings, options);
            // Rank is written directly at position 12.
            writer.Write(value.Rank);
            // Positions 13 to 15 are three resolved arrays: leaderboard rows, test samples and
            // store items.
            formatterResolver.GetFormatterWithVerify<global::API.LeaderboardRow[]>().Serialize(ref writer, value.Leaderboard, options);
            formatterResolver.GetFormatterWithVerify<global::API.TestSample[]>().Serialize(ref writer, value.TestSamples, options);
            formatterResolver.GetFormatterWithVerify<global::API.ClientStoreItem[]>().Serialize(ref writer, value.StoreItems, options);
            // The two boolean flags occupy positions 16 and 17.
            writer.Write(value.CanChangeUsername);
            writer.Write(value.CanSetRefCode);
            // OwnRefCode is read back with ReadInt32, while ApiSetRefCodePayload.RefCode is read
            // with ReadUInt32.
            writer.Write(value.OwnRefCode);
            // PurchasedAvatars is an int array written through the resolver. Nil stands for a null
            // array.
            formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.PurchasedAvatars, options);
            // Promotion is a nested PromotionData object, or nil when null.
            formatterResolver.GetFormatterWithVerify<global::API.PromotionData>().Serialize(ref writer, value.Promotion, options);
            formatterResolver.GetFormatterWithVerify<global::API.SystemStock[]>().Serialize(ref writer, value.AvailableStocks, options);
            // StockEvents is the last slot, position 22.
            formatterResolver.GetFormatterWithVerify<global::API.SystemStockEvent[]>().Serialize(ref writer, value.StockEvents, options);
        }

        public global::API.ApiUserDataResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            // Members beyond a shorter incoming array keep their constructed values. For example,
            // an array of length 21 leaves AvailableStocks and StockEvents untouched.
            var result = new global::API.ApiUserDataResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Username = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.Avatar = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        result.Score = reader.ReadInt32();
                        break;
                    case 3:
                        result.Achievements = reader.ReadInt32();
                        break;
                    case 4:
                        result.Inventory = formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Deserialize(ref reader, options);
                        break;
                    case 5:
                        result.CurrentWorldId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 6:
                        result.CurrentWorldName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 7:
                        result.AvatarBackgroundColor = reader.ReadInt32();
                        break;
                    case 8:
                        // ReadInt16 bounds Inbox to -32768 to 32767.
                        result.Inbox = reader.ReadInt16();
                        break;
                    case 9:
                        // Both TimeSpan slots are decoded by the same resolver formatter that
                        // wrote them.
                        result.NextFortuneWheel = formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Deserialize(ref reader, options);
                        break;
                    case 10:
                        result.NextElixirRefill = formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Deserialize(ref reader, options);
                        break;
                    case 11:
                        // The nested settings object is read one depth level below this response.
                        result.Settings = formatterResolver.GetFormatterWithVerify<global::API.SettingsData>().Deserialize(ref reader, options);
                        break;
                    case 12:
                        result.Rank = reader.ReadInt32();
                        break;
                    case 13:
                        result.Leaderboard = formatterResolver.GetFormatterWithVerify<global::API.LeaderboardRow[]>().Deserialize(ref reader, options);
                        break;
                    case 14:
                        result.TestSamples = formatterResolver.GetFormatterWithVerify<global::API.TestSample[]>().Deserialize(ref reader, options);
                        break;
                    case 15:
                        result.StoreItems = formatterResolver.GetFormatterWithVerify<global::API.ClientStoreItem[]>().Deserialize(ref reader, options);
                        break;
                    case 16:
                        result.CanChangeUsername = reader.ReadBoolean();
                        break;
                    case 17:
                        result.CanSetRefCode = reader.ReadBoolean();
                        break;
                    case 18:
                        // A stored value above 2147483647 makes ReadInt32 throw at this position.
                        result.OwnRefCode = reader.ReadInt32();
                        break;
                    case 19:
                        result.PurchasedAvatars = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                        break;
                    case 20:
                        result.Promotion = formatterResolver.GetFormatterWithVerify<global::API.PromotionData>().Deserialize(ref reader, options);
                        break;
                    case 21:
                        result.AvailableStocks = formatterResolver.GetFormatterWithVerify<global::API.SystemStock[]>().Deserialize(ref reader, options);
                        break;
                    case 22:
                        // Position 22 is the last known slot. Anything after it is skipped.
                        result.StockEvents = formatterResolver.GetFormatterWithVerify<global::API.SystemStockEvent[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ClientAchievement to [Icon, Title, Dates]. Dates is an integer read with ReadInt32.
    /// </summary>
    public sealed class ClientAchievementFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ClientAchievement>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ClientAchievement value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(3);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Icon, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Title, options);
            // Dates is written directly as an integer.
            writer.Write(value.Dates);
        }

        public global::API.ClientAchievement Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ClientAchievement();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Icon = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.Title = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        // A value outside 32-bit range makes ReadInt32 throw.
                        result.Dates = reader.ReadInt32();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ClientActionIcon to 13 positions. Building and ActionType go through the resolver, and
    /// so do three strings; the integers, flags and the BParam byte blob are written directly.
    /// ClientActionPageInfo also starts with [Building, PageNo].
    /// </summary>
    public sealed class ClientActionIconFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ClientActionIcon>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ClientActionIcon value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 13 matches the 13 values below and cases 0 to 12.
            writer.WriteArrayHeader(13);
            formatterResolver.GetFormatterWithVerify<global::API.Building>().Serialize(ref writer, value.Building, options);
            writer.Write(value.PageNo);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Group, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Title, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Icon, options);
            writer.Write(value.Special);
            // Progress is read back with ReadByte, so only 0 to 255 survives.
            writer.Write(value.Progress);
            // RequiredMoney is read as a 64-bit integer, the same width as
            // APIAdsVideoRewardPayload.Money.
            writer.Write(value.RequiredMoney);
            // ActionType's wire form follows the resolver's formatter for that type.
            formatterResolver.GetFormatterWithVerify<global::API.ActionType>().Serialize(ref writer, value.ActionType, options);
            writer.Write(value.ActionIndex);
            writer.Write(value.IParam);
            // BParam is written as one MessagePack binary blob rather than as an array of
            // integers.
            writer.Write(value.BParam);
            writer.Write(value.Disabled);
        }

        public global::API.ClientActionIcon Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ClientActionIcon();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Building = formatterResolver.GetFormatterWithVerify<global::API.Building>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.PageNo = reader.ReadInt32();
                        break;
                    case 2:
                        result.Group = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        result.Title = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 4:
                        result.Icon = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 5:
                        result.Special = reader.ReadInt32();
                        break;
                    case 6:
                        // ReadByte throws for a stored Progress above 255.
                        result.Progress = reader.ReadByte();
                        break;
                    case 7:
                        // ReadInt64 accepts any integer encoding that fits 64 bits.
                        result.RequiredMoney = reader.ReadInt64();
                        break;
                    case 8:
                        result.ActionType = formatterResolver.GetFormatterWithVerify<global::API.ActionType>().Deserialize(ref reader, options);
                        break;
                    case 9:
                        result.ActionIndex = reader.ReadInt32();
                        break;
                    case 10:
                        result.IParam = reader.ReadInt32();
                        break;
                    case 11:
                        // ReadBytes reads the binary element and returns null when it is nil.
                        // GetArrayFromNullableSequence then turns the result into a byte array, or
                        // null for the nil case.
                        result.BParam = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                        break;
                    case 12:
                        // Disabled is the final boolean, at position 12.
                        result.Disabled = reader.ReadBoolean();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }

    /// <summary>
    /// Maps ClientActionPageInfo to seven positions: [Building, PageNo, Icon, Type, Details,
    /// ProgressTitles, ProgressValues]. The last of these is a byte blob.
    /// </summary>
    public sealed class ClientActionPageInfoFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ClientActionPageInfo>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ClientActionPageInfo value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The count 7 matches the seven values below.
            writer.WriteArrayHeader(7);
            formatterResolver.GetFormatterWithVerify<global::API.Building>().Serialize(ref writer, value.Building, options);
            writer.Write(value.PageNo);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Icon, options);
            // Type is an ActionInfoType resolved through the resolver.
            formatterResolver.GetFormatterWithVerify<global::API.ActionInfoType>().Serialize(ref writer, value.Type, options);
            formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, value.Details, options);
            // ProgressTitles is a string array whose length is written separately from
            // ProgressValues. Nothing here ties the two lengths together.
            formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, value.ProgressTitles, options);
            // ProgressValues is written as one binary blob, one byte per value. For example,
            // values 10, 50 and 100 occupy three bytes.
            writer.Write(value.ProgressValues);
        }

        public global::API.ClientActionPageInfo Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ClientActionPageInfo();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Building = formatterResolver.GetFormatterWithVerify<global::API.Building>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.PageNo = reader.ReadInt32();
                        break;
                    case 2:
                        result.Icon = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        result.Type = formatterResolver.GetFormatterWithVerify<global::API.ActionInfoType>().Deserialize(ref reader, options);
                        break;
                    case 4:
                        // Details and ProgressTitles are decoded by the resolver's string-array
                        // formatter.
                        result.Details = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                        break;
                    case 5:
                        result.ProgressTitles = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                        break;
                    case 6:
                        // A nil element gives null. Otherwise the binary data becomes a byte
                        // array, one entry per stored byte.
                        result.ProgressValues = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This balances the DepthStep.
            reader.Depth--;
            return result;
        }
    }
}
