/*
 * Username change payload; the reply flags duplicate and invalid names separately.
 */
using MessagePack;

namespace API
{
[MessagePackObject(false)]
public class ApiSetUsernamePayload
{
    [Key(0)]
    public string Username;
}
[MessagePackObject(false)]
public class ApiSetUsernameResponse
{
    [Key(0)]
    public bool IsDuplicate;
    [Key(1)]
    public bool IsValid;
}
}
