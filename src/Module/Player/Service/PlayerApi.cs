/*
 * Singleton that fetches the player list from the launcher server. The base URL and user agent
 * come from the app settings and are read once, when the instance is created.
 */
using RestSharp;
using MiroTro.Module.Player.Struct;
using MiroTro.Module.Settings;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace MiroTro.Module.Player.Service
{
    class PlayerApi
    {
        // API Wrapper
        RestClient client = new RestClient(SettingStorage.App(nameof(Properties.Settings.url_launcher)))
        {
            UserAgent = SettingStorage.App(nameof(Properties.Settings.userAgent))
        };


        // Singelton
        private static PlayerApi instance;
        public static PlayerApi Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayerApi();
                    instance.Initialize();
                }
                return instance;
            }
        }

        private PlayerApi()
        {
        }

        private void Initialize()
        {
        }



        /// <summary>
        /// Sends a GET to `players` without checking the status code. The result is whatever the
        /// content deserializes to and may be null, which `PlayerView` checks.
        /// </summary>
        public List<Struct.Player> GetPlayerList()
        {
            var request = new RestRequest("players");
            var response = client.Get(request);

            var serializer = new JavaScriptSerializer();
            return serializer.Deserialize<List<Struct.Player>>(response.Content);
        }
    }
}
