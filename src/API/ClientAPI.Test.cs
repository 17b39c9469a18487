/*
 * MessagePack shape of one quiz item: question text, its answer choices and an icon.
 */
using MessagePack;

namespace API
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class ClientTest //From server
    {
        [Key(0)]
        public string Question = "";
        [Key(1)]
        public string[] Answers;
        [Key(2)]
        public string Icon;
    }
}
