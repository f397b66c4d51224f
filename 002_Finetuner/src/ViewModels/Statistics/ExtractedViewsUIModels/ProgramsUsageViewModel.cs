/*
 * Holds usage data for four programs in fixed slots: each slot has an active flag, a name and a
 * usage percentage. All twelve values are set once in the constructor and exposed as get-only
 * properties, so an instance never changes after it is built. No value is checked or converted.
 */
using Welsarex.Core.Data;

namespace Finetuner.ViewModels.Statistics.ExtractedViewsUIModels
{
    /// <summary>
    /// Wrap all <see cref="ActiveProgram"/>s in a view model.
    /// </summary>
    public class ProgramsUsageViewModel : BaseModel
    {
        /// <summary>
        /// Arguments come in groups of three per program, in the order active flag, name, usage,
        /// for programs 1 to 4. Mixing up the order of two groups silently swaps those programs'
        /// data.
        /// </summary>
        public ProgramsUsageViewModel(bool isProgram1Active,
                                      string program1Name,
                                      double program1UsageInPercentage,
                                      bool isProgram2Active,
                                      string program2Name,
                                      double program2UsageInPercentage,
                                      bool isProgram3Active,
                                      string program3Name,
                                      double program3UsageInPercentage,
                                      bool isProgram4Active,
                                      string program4Name,
                                      double program4UsageInPercentage)
        {
            IsProgram1Active = isProgram1Active;
            Program1Name = program1Name;
            Program1UsageInPercentage = program1UsageInPercentage;
            IsProgram2Active = isProgram2Active;
            Program2Name = program2Name;
            Program2UsageInPercentage = program2UsageInPercentage;
            IsProgram3Active = isProgram3Active;
            Program3Name = program3Name;
            Program3UsageInPercentage = program3UsageInPercentage;
            IsProgram4Active = isProgram4Active;
            Program4Name = program4Name;
            Program4UsageInPercentage = program4UsageInPercentage;
        }

        /// <summary>
        /// Each slot is read separately, so a consumer reading one program's data uses that slot's
        /// three properties together.
        /// </summary>
        public bool IsProgram1Active { get; }

        public string Program1Name { get; }

        public double Program1UsageInPercentage { get; }

        public bool IsProgram2Active { get; }

        public string Program2Name { get; }

        public double Program2UsageInPercentage { get; }

        public bool IsProgram3Active { get; }

        public string Program3Name { get; }

        public double Program3UsageInPercentage { get; }

        public bool IsProgram4Active { get; }

        public string Program4Name { get; }

        public double Program4UsageInPercentage { get; }
    }
}
