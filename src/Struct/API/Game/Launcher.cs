/*
 * Data shapes for the launcher information response. It holds a list of players, each with name,
 * guild, race, gender and a friend flag, plus weather with a temperature and an id.
 */
using System.Collections.Generic;

namespace MiroTro.Struct.API.Game
{
    class Launcher
    {
        public struct PlayerInfo
        {
            public ulong guid { get; set; }
            public string name { get; set; }
            public string guild { get; set; }
            public ushort race { get; set; }
            public sbyte gender { get; set; }
            public bool isFriend { get; set; }
        }

        public struct WeatherInfo
        {
            public float temperature { get; set; }
            public sbyte id { get; set; }
        }

        public class APILauncherInfoSuccess
        {
            public List<PlayerInfo> player { get; set; }
            public WeatherInfo weather { get; set; }
        }
    }
}
