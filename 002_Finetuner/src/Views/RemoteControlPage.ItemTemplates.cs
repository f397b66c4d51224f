using Xamarin.Forms;

namespace Finetuner.Views
{
    public partial class RemoteControlPage
    {
        /// <summary>
        /// Gives the layout's item lists the templates built in code (devices, messages, the left,
        /// right and combined program and input buttons).
        /// </summary>
        private void SetItemTemplates()
        {
            var parents = new object[] { this };
            devicesLayout.ItemTemplate = new DataTemplate(new DataTemplateLoader { parentValues = parents, root = this }.LoadDataTemplate);
            messagesLayout.ItemTemplate = new DataTemplate(new MessageTemplateLoader { parentValues = parents, root = this }.LoadDataTemplate);
            leftProgramsLayout.ItemTemplate = LeftProgramButtonTemplate();
            rightProgramsLayout.ItemTemplate = CreateRightProgramButtonTemplate();
            combinedProgramsLayout.ItemTemplate = new DataTemplate(new ProgramItemTemplate { parentValues = parents, root = this }.LoadDataTemplate);
            leftInputsLayout.ItemTemplate = CreateLeftInputSelectionTemplate();
            rightInputsLayout.ItemTemplate = CreateRightInputSelectionTemplate();
            combinedInputsLayout.ItemTemplate = CreateInputSelectionTemplate();
        }
    }
}
