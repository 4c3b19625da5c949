/*
 * One player entry deserialized from the player list; `@class` escapes the C# keyword so the
 * property is named `class`.
 */
using System;

namespace MiroTro.Module.Player.Struct
{
    public struct Player
    {
        public string name { get; set; }
        public string guild { get; set; }
        public Int16 race { get; set; }
        public Int16 gender { get; set; }
        public Int16 @class { get; set; }
    }
}
