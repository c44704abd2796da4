/*
 * Holds the parameter sets for a sharpening filter, with one factory for each strength level. Each
 * call returns a new instance, so a caller can edit its copy without affecting later calls.
 */
namespace dslrBooth.Core.Classes
{
    public class SharpenSettings
    {
        #region Public properties

        /// <summary>
        /// This is the only value that differs between the presets: 0.5 for Low, 0.75 for Medium
        /// and 1 for High.
        /// </summary>
        public double Sigma { get; set; }
        public double X1 { get; set; }
        public double Y2 { get; set; }
        public double Y3 { get; set; }
        public double M1 { get; set; }
        public double M2 { get; set; }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// X1, Y2, Y3, M1 and M2 are identical in all three factories, so changing one of them here
        /// affects only the Low preset.
        /// </summary>
        public static SharpenSettings CreateLowSettings()
        {
            return new SharpenSettings()
            {
                Sigma = 0.5,
                X1 = 2,
                Y2 = 10,
                Y3 = 20,
                M1 = 0,
                M2 = 2.5
            };
        }

        public static SharpenSettings CreateMediumSettings()
        {
            return new SharpenSettings()
            {
                Sigma = 0.75,
                X1 = 2,
                Y2 = 10,
                Y3 = 20,
                M1 = 0,
                M2 = 2.5
            };
        }

        public static SharpenSettings CreateHighSettings()
        {
            return new SharpenSettings()
            {
                Sigma = 1,
                X1 = 2,
                Y2 = 10,
                Y3 = 20,
                M1 = 0,
                M2 = 2.5
            };
        }

        #endregion Public methods
    }
}
