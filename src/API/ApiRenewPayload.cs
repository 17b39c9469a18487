/*
 * Renewal contract: a permanent token is exchanged for a fresh temporary token and expiry.
 */
using System;
using MessagePack;

namespace API
{
[MessagePackObject(false)]
public class ApiRenewPayload
{
    [Key(0)]
    public string PermanentToken;
}
[MessagePackObject(false)]
public class ApiRenewResponse
{
    [Key(0)]
    public string TemporaryToken;
    [Key(1)]
    public DateTime TokenExpireTime;
}
}
