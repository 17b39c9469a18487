/*
 * Data shapes, serialized with MessagePack, that describe one tappable action icon on a building
 * page and the header information for that page. Both use integer keys, so each field's Key
 * number, not its name, sets its position in the serialized data. The Building and PageNo pair
 * appears in both, which ties each icon to the page it belongs on.
 */
using MessagePack;

namespace API
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class ClientActionIcon
    {
        [Key(0)]
        public Building Building;
        [Key(1)]
        public int PageNo;
        [Key(2)]
        public string Group;
        [Key(3)]
        public string Title;
        [Key(4)]
        public string Icon;
        [Key(5)]
        public int Special;
        [Key(6)]
        public byte Progress;
        [Key(7)]
        public long RequiredMoney;
        [Key(8)]
        public ActionType ActionType;
        [Key(9)]
        public int ActionIndex;
        [Key(10)]
        public int IParam;
        [Key(11)]
        public byte[] BParam;
        [Key(12)]
        public bool Disabled;
    }

    [MessagePackObject(keyAsPropertyName: false)]
    public class ClientActionPageInfo
    {
        [Key(0)]
        public Building Building;
        [Key(1)]
        public int PageNo;
        [Key(2)]
        public string Icon;
        [Key(3)]
        public ActionInfoType Type;
        [Key(4)]
        public string[] Details;
        [Key(5)]
        public string[] ProgressTitles;
        [Key(6)]
        public byte[] ProgressValues;
    }
}
