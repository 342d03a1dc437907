using System;
using System.Collections.Generic;
using System.Windows.Forms;
using zenOn;

namespace DRABEVAN.GeneralClasses
{
    /// <summary>
    /// Provides methods for Wizards AddIns
    /// </summary>
    internal static class ZenonHelpers
    {
        #region Methods

        /// <summary>
        /// Converts a zenon color to a RGB value
        /// </summary>
        /// <param name="colorObject"><c>Object</c>zenon color</param>
        /// <returns><c>byte[3]</c>RGB</returns>
        public static byte[] ConvertZenonColorToRGB(Object colorObject)
        {
            //// R
            byte Red = 0;

            //// G
            byte Green = 0;

            //// B
            byte Blue = 0;

            if (colorObject.GetType().Name == "uint")
            {
                // Types are matched by Type.Name. Any type not listed here, e.g. Byte or Double,
                // falls through and yields {0, 0, 0}. A null argument throws.
                uint value = (uint)colorObject;

                //// get Red value
                //// BGR
                Red = (byte)(value >> 16);

                //// get Green value
                Green = (byte)(value >> 8);

                //// get Blue value
                Blue = (byte)value;
            }

            if (colorObject.GetType().Name == "UInt32")
            {
                // Only the low 24 bits are used: 0x00112233 gives Red 0x11, Green 0x22, Blue 0x33.
                uint value = Convert.ToUInt32(colorObject);

                //// get Red value
                //// BGR
                Red = (byte)(value >> 16);

                //// get Green value
                Green = (byte)(value >> 8);

                //// get Blue value
                Blue = (byte)value;
            }

            if (colorObject.GetType().Name == "Int32")
            {
                // The byte casts keep only the low 8 bits, so negative values work too: -1 gives
                // {255, 255, 255}.
                int value = Convert.ToInt32(colorObject);

                //// get Red value
                Red = (byte)(value >> 16);

                //// get Green value
                Green = (byte)(value >> 8);

                //// get Blue value
                Blue = (byte)value;

            }

            if (colorObject.GetType().Name == "Int64")
            {
                long value = Convert.ToInt64(colorObject);

                //// get Red value
                Red = (byte)(value >> 16);

                //// get Green value
                Green = (byte)(value >> 8);

                //// get Blue value
                Blue = (byte)value;
            }

            // The array lists the bytes lowest first: 0x00112233 returns {0x33, 0x22, 0x11}.
            return new byte[] { Blue, Green, Red };
        }

        /// <summary>
        /// Converts a zenon Component color to a regular RGB value
        /// </summary>
        /// <param name="zenonColor"><c>long</c> zenon component color</param>
        /// <param name="colorPaletteList"><c>List</c> palette list for colors</param>
        /// <returns><c>byte[3]</c>RGB</returns>
        public static byte[] ConvertZenonColorToRGB(long zenonColor, Dictionary<int, uint> colorPaletteList)
        {
            //// zenon inner color value
            long color = 2147483648L - zenonColor;
            // Values below 2^31, including negative ones, are direct colors. For 2147483653 color
            // is -5, so palette index 5 is used; exactly 2^31 gives index 0.
            if (color > 0)
            {
                //// if inner color value is greater 0 it is a direct color
                //// the UserColor bit is not set
                return ConvertZenonColorToRGB(zenonColor);
            }
            else
            {
                //// extract the color index only
                int colorIndex = (int)(color * -1);
                // TryGetValue leaves 0 on a missing index, so an unknown palette entry gives {0,
                // 0, 0}. A null palette throws only on this path.
                uint returnColor = 0;

                //// try to get the color
                colorPaletteList.TryGetValue(colorIndex, out returnColor);
                // The uint is boxed as UInt32, so the UInt32 branch decodes it.
                byte[] colorRgb = ConvertZenonColorToRGB(returnColor);
                if (colorRgb == null || colorRgb.Length != 3)
                {
                    //// if the color could not be found the method returns black
                    return new byte[3];
                }
                else
                {
                    return colorRgb;
                }
            }
        }

        /// <summary>
        /// Converts a string to an enum
        /// </summary>
        /// <typeparam name="T">Enumeration to parse</typeparam>
        /// <param name="strType">Enum as string</param>
        /// <param name="result">Enum result</param>
        /// <returns><c>bool</c>successful</returns>
        /// <remarks>
        /// A generic enum parser is needed cause neither zenon nor we know to what
        /// enumeration the children will be casted into later on.
        /// </remarks>
        public static bool EnumTryParse<T>(string strType, out T result)
        {
            // Spaces become underscores, so "Some Name" can match Some_Name. A null string throws.
            string strTypeFixed = strType.Replace(' ', '_');
            // IsDefined matches names only and is case-sensitive. Numeric strings never match, and
            // a non-enum T throws here.
            if (Enum.IsDefined(typeof(T), strTypeFixed))
            {
                result = (T)Enum.Parse(typeof(T), strTypeFixed, true);
                return true;
            }
            else
            {
                // Case-insensitive fallback. If names differ only by case, the first in GetNames
                // order wins.
                foreach (string value in Enum.GetNames(typeof(T)))
                {
                    if (value.Equals(strTypeFixed, StringComparison.OrdinalIgnoreCase))
                    {
                        result = (T)Enum.Parse(typeof(T), value);
                        return true;
                    }
                }

                result = default(T);
                return false;
            }
        }

        /// <summary>
        /// Check the Workspace for Multiuser projects
        /// </summary>
        /// <param name="workspace">Workspace</param>
        /// <returns>
        /// true = check failed or not all modules have exclusive access
        /// false = check successfull and all modules have exclusive access
        /// </returns>
        /// <remarks>
        /// If the workspace is empty this method will return false.
        /// </remarks>
        public static bool CheckMultiUser(IZenWorkspace workspace)
        {
            string text = "The following projects are Multiuser projects:" + Environment.NewLine;
            int CountProject = 0;
            //// Check all Projects for MutliUser Projects
            for (int i = 0; i < workspace.Parent.Projects().Count; i++)
            {
                IProject project = workspace.Parent.Projects().Item(i);
                // Convert.ToBoolean turns a null property into false, so such projects count as
                // single-user.
                if (Convert.ToBoolean(project.get_DynProperties("MultiUser")))
                {
                    text = text + project.Name + Environment.NewLine;
                    CountProject += 1;
                }
            }

            //// Displays a message if there are MultiUser projects loaded
            if (CountProject > 0)
            {
                text += Environment.NewLine + "Please ensure that you have exclusive access to all modules! " + Environment.NewLine + "" +
                                                "If changes to all modules are already enabled, press \"OK\", otherwise press \"Cancel\" and enable changes to these modules manually in the Editor." + Environment.NewLine + "" +
                                                 "If you do not want to process these projects you can also unload them from memory";

                // True means stop: it is returned only when the user presses Cancel. OK, or no
                // multi-user project at all, gives false.
                if (MessageBox.Show(text, "Information",
                                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
