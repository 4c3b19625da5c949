/*
 * Stand-in for the CheetNET.Wpf key sequence listener, which no package registry serves. It holds
 * only what the EasterEggs module calls: Map and OnKeyDown. It keeps the last keys pressed and
 * calls a mapped action when they end in its sequence. A sequence is key names separated by
 * spaces, and "KonamiCode" stands for Up Up Down Down Left Right Left Right B A.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace CheetNET.Wpf
{
    public class Cheet
    {
        private const string KonamiCode = "Up Up Down Down Left Right Left Right B A";

        private readonly Dictionary<Key[], Action> sequences = new Dictionary<Key[], Action>();
        private readonly List<Key> pressedKeys = new List<Key>();

        public void Map(string sequence, Action callback)
        {
            if (sequence == "KonamiCode")
            {
                sequence = KonamiCode;
            }

            Key[] keys = sequence.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => (Key)Enum.Parse(typeof(Key), name, true))
                .ToArray();
            sequences[keys] = callback;
        }

        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            pressedKeys.Add(e.Key);

            int longest = sequences.Keys.Select(keys => keys.Length).DefaultIfEmpty(0).Max();
            if (pressedKeys.Count > longest)
            {
                pressedKeys.RemoveRange(0, pressedKeys.Count - longest);
            }

            foreach (KeyValuePair<Key[], Action> sequence in sequences.ToList())
            {
                Key[] keys = sequence.Key;
                if (pressedKeys.Count >= keys.Length && pressedKeys.Skip(pressedKeys.Count - keys.Length).SequenceEqual(keys))
                {
                    pressedKeys.Clear();
                    sequence.Value();
                }
            }
        }
    }
}
