/*
 * Lists the Template_*.unity scenes in one fixed folder once, when the class is first used, and
 * derives their bare names on demand. Files added later are not picked up, and a missing folder
 * gives an empty list.
 */
namespace CyneTor.Helper
{
    using System.Collections.Generic;
    using System.IO;

    public class CoverTemplateHelper
    {
        public static readonly string COVER_TEMPLATE_PATH = "Assets/Scenes/Additive/Gameplay/";
        public static readonly string FILE_PATTERN = "Template_*.unity";
        public static readonly List<string> COVER_TEMPLATE_PATH_ARRAY = new List<string>(Directory.Exists(COVER_TEMPLATE_PATH) ? Directory.GetFiles(COVER_TEMPLATE_PATH, FILE_PATTERN) : new string[0]);

        /// <summary>
        /// Builds a new list on every read, so ".../Gameplay/Template_A.unity" becomes
        /// "Template_A".
        /// </summary>
        public static List<string> COVER_TEMPLATE_NAME_ARRAY
        {
            get
            {
                List<string> coverName = new List<string>();
                int size = COVER_TEMPLATE_PATH_ARRAY.Count;
                for (int i = 0; i < size; ++i)
                {
                    coverName.Add(Path.GetFileNameWithoutExtension(COVER_TEMPLATE_PATH_ARRAY[i]));
                }

                return coverName;
            }
        }
    }
}
