/*
 * Holds a studio's name, ID and game list, and turns a list of studios, or one studio's games,
 * into string arrays of names. A "-" placeholder can lead the array, and each later entry gets one
 * more trailing space than the one before.
 */
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public class Studio
    {
        public string Name { get; private set; }
        public string ID { get; private set; }
        public List<Game> Games { get; private set; }

        public Studio(string name, string id, List<Game> games)
        {
            Name = name;
            ID = id;
            Games = games;
        }

        public static string[] GetStudioNames(List<Studio> studios, bool addFirstEmpty = true)
        {
            // A null list yields only the placeholder, whatever addFirstEmpty says.
            if (studios == null)
                return new string[] { "-" };

            if (addFirstEmpty)
            {
                var names = new string[studios.Count + 1];
                names[0] = "-";
                var add = string.Empty;
                for (int i = 0; i < studios.Count; ++i)
                {
                    // Studio i lands at index i+1 with i trailing spaces, so studios named "A" and
                    // "A" give "-", "A", "A " and equal names still differ as strings.
                    names[i + 1] = studios[i].Name + add;
                    add += " ";
                }
                return names;
            }

            // else
            var studioNames = new string[studios.Count];
            var padding = string.Empty;
            for (int i = 0; i < studios.Count; ++i)
            {
                studioNames[i] = studios[i].Name + padding;
                padding += " ";
            }
            return studioNames;

        }

        /// <summary>
        /// Always leads with "-", then lists the games of studios[index] with the same growing
        /// space suffix as GetStudioNames.
        /// </summary>
        public static string[] GetGameNames(int index, List<Studio> studios)
        {
            if (studios == null || studios[index].Games == null)
                return new string[] { "-" };

            var names = new string[studios[index].Games.Count + 1];
            names[0] = "-";
            var add = string.Empty;
            for (int i = 0; i < studios[index].Games.Count; ++i)
            {
                names[i + 1] = studios[index].Games[i].Name + add;
                add += " ";
            }
            return names;

        }
    }
}
