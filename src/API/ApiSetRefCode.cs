/*
 * RefCode submission payload and its reply, which carries only a success flag.
 */
using MessagePack;

namespace API
{
[MessagePackObject(false)]
public class ApiSetRefCodePayload
{
    [Key(0)]
    public uint RefCode;
}

[MessagePackObject(false)]
public class ApiSetRefCodeResponse
{
    [Key(0)]
    public bool Success;
}
}
