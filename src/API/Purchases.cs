/*
 * Wraps three purchase commands sent through Base.Send_Request with isAPI set to true. Init sends
 * a SKU and store id under "initp" and gets back a string id. Proceed sends arrays of ids and
 * tokens under "proceedp" and gets back inventory changes. WriteClientError reports an error text
 * for an id under "epr" and gets back a plain response. InventoryItem pairs an item type with a
 * long quantity and is reused by the inventory-carrying responses in Game.
 */
using Cysharp.Threading.Tasks;
using MessagePack;
using System;

namespace API
{
    /// <summary>
    /// айдишник для хранения информации о покупке (InApp) magic select, для отслеживания на сервере списаний, возвратов и т.д.
    /// </summary>
    [MessagePackObject()]
    public class ApiPurchasesInitPayload
    {
        [Key(0)]
        public string SKU;

        [Key(1)]
        public short StoreId;

    }
    [MessagePackObject()]
    public class ApiPurchasesInitResponse
    {
        /// <summary>
        /// The field name is lowercase, but only key 0 matters on the wire.
        /// </summary>
        [Key(0)]
        public string id;

    }

    public static class Purchases
    {
        /// <summary>
        /// Uses the typed Send_Request overload with skip_changed false, so the caller receives a
        /// deserialized ApiPurchasesInitResponse.
        /// </summary>
        public static async UniTask<API_Response<ApiPurchasesInitResponse>> Init(string sku, short storeId)
        {
            string command = "initp";

            var request = new ApiPurchasesInitPayload()
            {
                SKU = sku,
                StoreId = storeId
            };

            return await Base.Send_Request<ApiPurchasesInitPayload, ApiPurchasesInitResponse>(command, request, isAPI:true, skip_changed:false);
        }

        /// <summary>
        /// Ids and tokens travel as two separate arrays, so a caller pairing them must keep them in
        /// the same order and length.
        /// </summary>
        public static async UniTask<API_Response<ApiPurchasesProceedResponse>> Proceed(string[] ids, string[] tokens)
        {
            string command = "proceedp";

            var request = new ApiPurchasesProceedPayload()
            {
                Ids = ids,
                Tokens = tokens
            };

            return await Base.Send_Request<ApiPurchasesProceedPayload, ApiPurchasesProceedResponse>(command, request, isAPI:true, skip_changed:false);
        }

        /// <summary>
        /// Uses the untyped overload, so the result carries no payload.
        /// </summary>
        public static async UniTask<API_Response> WriteClientError(string id, string err)
        {
            string command = "epr";

            var request = new ApiPurchasesClientErrorPayload()
            {
                Id = id,
                Error = err
            };

            return await Base.Send_Request(command, request, isAPI:true);
        }
    }

    [MessagePackObject()]
    public class ApiPurchasesProceedPayload
    {
        [Key(0)]
        public string[] Ids;

        [Key(1)]
        public string[] Tokens;

    }

    [MessagePackObject()]
    public class ApiPurchasesProceedResponse
    {
        [Key(0)]
        public InventoryItem[] Inventory;
    }

    [MessagePackObject()]
    public class ApiPurchasesClientErrorPayload
    {
        [Key(0)]
        public string Id;

        [Key(1)]
        public string Error;

    }

    [MessagePackObject()]
    public class InventoryItem
    {
        [Key(0)]
        public InventoryItemType Type;

        /// <summary>
        /// A long, so large amounts do not overflow.
        /// </summary>
        [Key(1)]
        public long Quantity;
    }
}
