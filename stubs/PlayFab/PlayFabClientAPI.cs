// Stands in for the PlayFab client SDK (PlayFabClientAPI), a sign-in backend.
// Plain stand-in: one user's data kept in memory; each call answers on the spot.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
    public class PlayFabError
    {
    }

    public static class PlayFabClientAPI
    {
        private static readonly Dictionary<string, string> userData = new Dictionary<string, string>();

        // Host: forget the stored user data.
        public static void Reset()
        {
            userData.Clear();
        }

        /// <summary>
        /// Answers at once through resultCallback and never calls errorCallback, unlike the real
        /// SDK, which sends a web request and calls back later, sometimes with an error.
        /// </summary>
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null)
        {
            GetUserDataResult result = new GetUserDataResult();
            result.Data = new Dictionary<string, UserDataRecord>();

            foreach (KeyValuePair<string, string> entry in userData)
            {
                if (request.Keys == null || request.Keys.Contains(entry.Key))
                {
                    result.Data[entry.Key] = new UserDataRecord() { Value = entry.Value };
                }
            }

            resultCallback(result);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null)
        {
            if (request.Data != null)
            {
                foreach (KeyValuePair<string, string> entry in request.Data)
                {
                    userData[entry.Key] = entry.Value;
                }
            }

            resultCallback(new UpdateUserDataResult());
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null)
        {
            // The inventory is always empty here.
            GetUserInventoryResult result = new GetUserInventoryResult();
            result.Inventory = new List<ItemInstance>();

            resultCallback(result);
        }
    }
}
