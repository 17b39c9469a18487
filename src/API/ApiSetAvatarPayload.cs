/*
 * MessagePack payload choosing an avatar and its color, by integer key.
 */
using MessagePack;

namespace API
{
[MessagePackObject(false)]
public class ApiSetAvatarPayload
{
    [Key(0)]
    public int Color;
    [Key(1)]
    public int AvatarId;

}
}
