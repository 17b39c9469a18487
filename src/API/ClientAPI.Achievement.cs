/*
 * MessagePack shape of an achievement: icon, title and a Dates count that starts at one.
 */
using MessagePack;

namespace API
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class ClientAchievement //From server
    {
        [Key(0)]
        public string Icon;
        [Key(1)]
        public string Title;
        [Key(2)]
        public int Dates = 1;
    }
}
