/*
 * Holds studio and game records and builds label arrays for them. GetStudioNames and GetGameNames
 * return one string per entry, optionally led by a "-" placeholder, and turn a null list into a
 * single "-" entry.
 */
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public class Studio
    {
        public Studio(string name, string id, List<Game> games)
        {
            Name = name;
            ID = id;
            Games = games;
        }

        public string Name { get; private set; }
        public string ID { get; private set;}
        public List<Game> Games { get; private set; }

        public static string[] GetStudioNames(List <Studio> studios, bool addEmpty = true)
        {
            if(studios == null)
            {
                return new string[1] { "-" };
            }
            if (addEmpty)
            {
                // With addEmpty, index 0 is the "-" placeholder and studio q sits at q + 1.
                string[] names = new string[studios.Count + 1];

                names[0] = "-";
                string suffix = string.Empty;

                for (int q = 0; q < studios.Count; q++)
                {
                    names[q + 1] = studios[q].Name + suffix;
                    // Each later name gets one more trailing space, so duplicates stay distinct:
                    // studios "A" and "A" give "-", "A", "A ".
                    suffix += " ";
                }

                return names;
            }
            else
            {
                string[] names = new string[studios.Count];

                string suffix = string.Empty;

                for (int q = 0; q < studios.Count; q++)
                {
                    names[q] = studios[q].Name + suffix;
                    suffix += " ";
                }

                return names;
            }
        }

        public static string[] GetGameNames(int index, List<Studio> studios)
        {
            // index must be a valid position in studios, and a studio with no game list yields
            // only "-".
            if (studios == null || studios[index].Games == null)
            {
                return new string[1] { "-" };
            }
            else
            {
                // Unlike GetStudioNames, this method always adds the "-" placeholder.
                string[] names = new string[studios[index].Games.Count + 1];

                names[0] = "-";
                string suffix = string.Empty;

                for (int q = 0; q < studios[index].Games.Count; q++)
                {
                    names[q + 1] = studios[index].Games[q].Name + suffix;
                    suffix += " ";
                }

                return names;
            }
        }
    }

    public class Game
    {
        /// <summary>
        /// Stores the values as given, and no code in this class changes them after construction,
        /// since the setters are private.
        /// </summary>
        public Game(string name, int id, string gameKey, string secretKey)
        {
            Name = name;
            ID = id;
            GameKey = gameKey;
            SecretKey = secretKey;
        }


        public string Name { get; private set; }
        public int ID { get; private set; }
        public string GameKey { get; private set; }
        public string SecretKey { get; private set; }
    }

}
