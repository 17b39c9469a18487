/*
 * Describes one notification as a MessagePack object with keys 0 to 12, listed in
 * ClientWorld.Notifications.
 */
using MessagePack;

namespace API
{
    //Client World Data
    [MessagePackObject()]
    public class ClientNotification
    {
        [Key(0)]
        public string Title;

        [Key(1)]
        public string Message;

        [Key(2)]
        public string[] Options;

        [Key(3)]
        public string Icon;

        [Key(4)]
        public string Avatar;

        /// <summary>
        /// A byte, so the index can only be 0 to 255.
        /// </summary>
        [Key(5)]
        public byte ActionIndex;

        [Key(6)]
        public NotificationLayout Layout;

        [Key(7)]
        public string PersonInfoText;

        [Key(8)]
        public string[] PersonProgressTitles;

        /// <summary>
        /// Each value is a byte, so it lies between 0 and 255.
        /// </summary>
        [Key(9)]
        public byte[] PersonProgressValues;

        [Key(10)]
        public long[] RequiredMoney;

        [Key(11)]
        public InventoryItemType[] RequiredInventoryType;

        [Key(12)]
        public int[] RequiredInventoryQuantity;
    }
}
