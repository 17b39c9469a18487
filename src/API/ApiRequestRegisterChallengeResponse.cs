/*
 * Register-challenge reply: an id and a challenge value, keyed for MessagePack.
 */
using MessagePack;

namespace API
{
[MessagePackObject(false)]
public class ApiRequestRegisterChallengeResponse
{
    [Key(0)]
    public string ChallengeId;
    [Key(1)]
    public string ChallengeQ;
}
}
