/*
 * Holds signal classification settings: several flags, a switching mode that defaults to
 * Aggressive, and a six-row matrix that records which of four features each row turns on. Each
 * instance builds its own matrix, and the public setter lets callers replace it with an array of
 * another length.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSettingSignalClassificationMetadata
    {
        #region Properties

        public bool Fast { get; set; } = false;
        public bool HighSilence { get; set; } = false;

        public bool Logging { get; set; } = true;

        public bool OnTelecoil { get; set; } = true;

        public bool Switching { get; set; } = false;

        public ScSwitchingMode SwitchingMode { get; set; } = ScSwitchingMode.Aggressive;

        /// <summary>
        /// Row defaults: rows 0 and 2 turn on only WNR, rows 1 and 4 turn on all four, row 3 turns
        /// on all but TR, and row 5 turns on none.
        /// </summary>
        public SceneConfiguration[] SwitchingMatrix { get; set; } = new SceneConfiguration[]
        {
            new SceneConfiguration()
            {
                WNR= true,
                BF= false,
                NR= false,
                TR= false
            },

            new SceneConfiguration()
            {
                WNR= true,
                BF= true,
                NR= true,
                TR= true
            },

            new SceneConfiguration()
            {
                WNR= true,
                BF= false,
                NR= false,
                TR= false
            },

            new SceneConfiguration()
            {
                WNR= true,
                BF= true,
                NR= true,
                TR= false
            },

            new SceneConfiguration()
            {
                WNR= true,
                BF= true,
                NR= true,
                TR= true
            },

            new SceneConfiguration()
            {
                WNR= false,
                BF= false,
                NR= false,
                TR= false
            },
        };

        public bool SwitchForSilence { get; set; } = false;

        public bool LeaveWnrIndependent { get; set; } = false;
        #endregion Properties

        #region Structs

        /// <summary>
        /// This is a value type, so an entry copied into a local variable is a separate copy.
        /// Changes must be made on the array element itself, or written back to it, to take effect.
        /// </summary>
        public struct SceneConfiguration
        {
            #region Properties

            public bool BF { get; set; }
            public bool NR { get; set; }
            public bool TR { get; set; }
            public bool WNR { get; set; }

            #endregion Properties
        }

        #endregion Structs
    }
}
