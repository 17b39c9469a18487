/*
 * MessagePack contracts for registration: the client sends challenge fields, device details, store
 * and UTM campaign strings, and gets back a permanent token plus a temporary token with its
 * expiry. Integer Key values fix each field's array position on the wire, so renumbering or
 * reusing one breaks compatibility with the other side.
 */
using System;
using MessagePack;

namespace API
{
[MessagePackObject(false)]
public class DeviceInfo
{
    [Key(0)]
    public string Name;
    [Key(1)]
    public string Model;
    [Key(2)]
    public string Os;
    [Key(3)]
    public int CpuCores;
    [Key(4)]
    public int MemorySize;
    [Key(5)]
    public int ScreenWidth;
    [Key(6)]
    public int ScreenHeight;
}
[MessagePackObject(false)]
public class ApiRegisterPayload
{
    [Key(0)]
    public string ChallengeId;
    [Key(1)]
    public string ChallengeA;
    [Key(2)]
    public DeviceInfo Device;
    [Key(3)]
    public AppStore Store;
    [Key(4)]
    public string UTMSource;
    [Key(5)]
    public string UTMMedium;
    [Key(6)]
    public string UTMCampaign;
    [Key(7)]
    public string UTMTerm;
    [Key(8)]
    public string UTMContent;
}
[MessagePackObject(false)]
public class ApiRegisterResponse
{
    [Key(0)]
    public string PermanentToken;
    [Key(1)]
    public string TemporaryToken;
    [Key(2)]
    public DateTime TokenExpireTime;
}
}
