// Stands in for the PlayFab client SDK's request and result models (PlayFab.ClientModels).
// Plain stand-in: only the fields the game's scripts use.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class GetUserDataRequest
    {
        public List<string> Keys;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UserDataRecord
    {
        public string Value;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
    }

    public class GetUserInventoryRequest
    {
    }

    public class GetUserInventoryResult
    {
        public List<ItemInstance> Inventory;
    }

    public class ItemInstance
    {
    }
}
