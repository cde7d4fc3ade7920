/*
 * Holds the fixed tables of the dress-up screen: which two-letter category codes each menu shows
 * and in what order, each menu's display label, and which categories the choice panel enlarges.
 * Lookups hand out fresh lists, so callers may change them without touching the tables, and a null
 * or unknown menu gives an empty list or an empty label instead of an exception.
 */
using System.Collections.Generic;
using System.Linq;

namespace DressCategory
{
    public static class Category
    {
        public const string Skin = "sk";

        // Menus as DressupMenuControl names them, with their categories in the order of the sub-menu
        static readonly Dictionary<string, string[]> categoriesByMenu = new Dictionary<string, string[]>()
        {
            { "HeadMenu", new string[] { "fh", "bh", "mh", "th", "hr", "ha", "ho" } },
            { "FaceMenu", new string[] { "ey", "eb", "mo", "ch", "fp", "fa", "gs" } },
            { "OutfitMenu", new string[] { "in", "bo", "dr", "to", "ne" } },
            { "FootMenu", new string[] { "so", "sh" } },
            { "AccMenu", new string[] { "gl", "ea", "wi", "ta", "ba" } }
        };

        static readonly Dictionary<string, string> menuNames = new Dictionary<string, string>()
        {
            { "HeadMenu", "Head" },
            { "FaceMenu", "Face" },
            { "OutfitMenu", "Outfit" },
            { "FootMenu", "Foot" },
            { "AccMenu", "Accessory" }
        };

        // Small parts that the choice panel shows enlarged
        static readonly string[] resizeTargetCategories = new string[] { "hr", "ho", "ey", "eb", "mo", "ch", "ea", "gl" };

        // Every dress-up category, skin included
        public static List<string> getAllBaseCategories()
        {
            // Gives the 26 codes of the five menus with the skin code added last, 27 in all.
            var list = categoriesByMenu.Values.SelectMany(x => x).ToList();
            list.Add(Skin);
            return list;
        }

        public static List<string> getCategoriesByMenu(string menu)
        {
            string[] categories;
            // The null check is needed because Dictionary.TryGetValue throws ArgumentNullException
            // on a null key.
            if (menu != null && categoriesByMenu.TryGetValue(menu, out categories))
            {
                return new List<string>(categories);
            }
            return new List<string>();
        }

        public static string getCategoryName(string menu)
        {
            string label;
            if (menu != null && menuNames.TryGetValue(menu, out label))
            {
                return label;
            }
            return "";
        }

        public static List<string> ResizeTargetCategories()
        {
            return new List<string>(resizeTargetCategories);
        }
    }
}
