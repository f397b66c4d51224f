namespace Finetuner.Views
{
    public partial class RemoteControlPage
    {
        /// <summary>
        /// The parents the program item template searches for names and resources, nearest first.
        /// </summary>
        private sealed partial class ProgramItemTemplate
        {
            internal object[] parentValues;
            internal RemoteControlPage root;
        }
    }
}
