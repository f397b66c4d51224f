/*
 * Builds the processor-selection wizard page in code. It lays out a scrolling column of cards for
 * unknown processors, troubleshoot messages with a Try Again button, and known processors, with
 * Next and Cancel buttons below. A busy spinner and a demo-mode control are added later to the
 * same root grid, so they draw on top. All bindings use property names resolved against the
 * binding context, which the tap handlers cast to ProcessorsViewModel. The handlers find labels by
 * fixed child indexes, so the item templates must keep that layout.
 */
using System;
using Finetuner.Controls;
using Finetuner.Controls.Layouts;
using Finetuner.Converters;
using Finetuner.Helpers;
using Finetuner.Resource;
using Finetuner.ViewModels.Wizard;
using Finetuner.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Finetuner.Views.Wizard
{
    using Settings = Finetuner.Helpers.Settings;
    public partial class ProcessorsPage : BaseContentPage
    {
        private ProcessorsPage CurrentPage;

        public ProcessorsPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("CurrentPage", this);
            if (StyleId == null) StyleId = "CurrentPage";
            CurrentPage = this;

            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("cnvText", new UpperCaseConverter());
            resources.Add("cnvSelectedToIcon", new SelectedToStringConverter
            {
                SelectedImage = "radioOn.png",
                UnselectedImage = "radioOff.png"
            });
            resources.Add("cnvInvertBool", new InvertBoolConverter());
            resources.Add("cnvStringToColor", new StringToColorConverter
            {
                VerifiedColor = (Color)FindResource("YellowColor"),
                UnverifiedColor = (Color)FindResource("LightTextColor")
            });
            resources.Add("sideToResource", new SideToResourceConverter());

            this.SetBinding(TitleProperty, "Title");
            BackgroundColor = (Color)FindResource("LightGrayColor");
            Resources = resources;

            var rootGrid = new Grid();
            var contentGrid = new Grid { RowSpacing = 0 };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var scrollView = new ExtendedScrollview();
            Grid.SetRow(scrollView, 0);
            scrollView.SetValue(ExtendedScrollview.ScrollviewAutomationIdProperty, "SelectProcessorPage");

            var cardsLayout = new StackLayout
            {
                Spacing = (double)FindResource("InterCardsSpacing"),
                Padding = new Thickness(20)
            };

            var selectOneLabel = new Label();
            selectOneLabel.SetBinding(IsVisibleProperty, new Binding("IsSystemTroubleshootVisible", converter: (IValueConverter)FindResource("cnvInvertBool")));
            selectOneLabel.Style = (Style)FindResource("DescriptionHeaderTextStyle");
            selectOneLabel.Text = AppResource.ConnectionWizard_ProcessorPage_SelectOne_txt;
            cardsLayout.Children.Add(selectOneLabel);

            var unknownProcessorsFrame = new Frame { Style = (Style)FindResource("CardFrameStyle") };
            unknownProcessorsFrame.SetBinding(IsVisibleProperty, "AreThereUnknownProcessors");
            unknownProcessorsFrame.Padding = new Thickness(0);
            var unknownProcessorsLayout = new StackLayout { Spacing = 0 };
            var unknownProcessorsTitle = new Label
            {
                Margin = new Thickness(20, 20, 20, 0),
                Style = (Style)FindResource("CardTitleStyle")
            };
            unknownProcessorsTitle.SetBinding(Label.TextProperty, "NewProcessorsCardTitle");
            unknownProcessorsLayout.Children.Add(unknownProcessorsTitle);

            var unknownProcessorsList = new ExtendedStackLayout();
            unknownProcessorsList.SetBinding(ExtendedStackLayout.ItemsSourceProperty, "UnknownProcessors");
            var unknownItemLoader = new UnknownProcessorTemplate { root = this };
            var unknownItemTemplate = new DataTemplate(unknownItemLoader.LoadDataTemplate);
            unknownItemLoader.parentValues = new object[] { unknownItemTemplate, unknownProcessorsList, unknownProcessorsLayout, unknownProcessorsFrame, cardsLayout, scrollView, contentGrid, rootGrid, this };
            unknownProcessorsList.SetValue(ExtendedStackLayout.ItemTemplateProperty, unknownItemTemplate);
            var unknownSeparatorLoader = new UnknownProcessorSeparatorTemplate { root = this };
            var unknownSeparatorTemplate = new DataTemplate(unknownSeparatorLoader.LoadDataTemplate);
            unknownSeparatorLoader.parentValues = new object[] { unknownSeparatorTemplate, unknownProcessorsList, unknownProcessorsLayout, unknownProcessorsFrame, cardsLayout, scrollView, contentGrid, rootGrid, this };
            unknownProcessorsList.SetValue(ExtendedStackLayout.SeparatorItemTemplateProperty, unknownSeparatorTemplate);
            unknownProcessorsLayout.Children.Add(unknownProcessorsList);
            unknownProcessorsFrame.Content = unknownProcessorsLayout;
            cardsLayout.Children.Add(unknownProcessorsFrame);

            var troubleshootLayout = new StackLayout();
            troubleshootLayout.SetBinding(IsVisibleProperty, "IsSystemTroubleshootVisible");
            troubleshootLayout.Spacing = 0;
            var troubleshootFrame = new Frame
            {
                Style = (Style)FindResource("CardFrameStyle"),
                Padding = new Thickness(0)
            };
            var troubleshootMessagesList = new StackLayoutList { Spacing = 0 };
            troubleshootMessagesList.SetBinding(StackLayoutList.ItemsSourceProperty, "SystemTroubleshootMessages");
            var troubleshootMessageLoader = new TroubleshootMessageTemplate { root = this };
            var troubleshootMessageTemplate = new DataTemplate(troubleshootMessageLoader.LoadDataTemplate);
            troubleshootMessageLoader.parentValues = new object[] { troubleshootMessageTemplate, troubleshootMessagesList, troubleshootFrame, troubleshootLayout, cardsLayout, scrollView, contentGrid, rootGrid, this };
            troubleshootMessagesList.SetValue(StackLayoutList.ItemTemplateProperty, troubleshootMessageTemplate);
            troubleshootFrame.Content = troubleshootMessagesList;
            troubleshootLayout.Children.Add(troubleshootFrame);

            var tryAgainButton = new Button
            {
                Text = AppResource.General_TryAgain_btn,
                AutomationId = "ProcessorsPageTryAgainButton",
                Style = (Style)FindResource("ButtonTextLinkStyle")
            };
            tryAgainButton.SetBinding(Button.CommandProperty, "TryAgainCommand");
            troubleshootLayout.Children.Add(tryAgainButton);
            cardsLayout.Children.Add(troubleshootLayout);

            var knownProcessorsFrame = new Frame { Style = (Style)FindResource("CardFrameStyle") };
            knownProcessorsFrame.SetBinding(IsVisibleProperty, "AreThereKnownProcessors");
            knownProcessorsFrame.Padding = new Thickness(0);
            var knownProcessorsLayout = new StackLayout { Spacing = 0 };
            var knownProcessorsTitle = new Label
            {
                Margin = new Thickness(20, 20, 20, 0),
                Style = (Style)FindResource("CardTitleStyle")
            };
            knownProcessorsTitle.SetBinding(Label.TextProperty, "KnownProcessorsCardTitle");
            knownProcessorsLayout.Children.Add(knownProcessorsTitle);

            var knownProcessorsList = new ExtendedStackLayout();
            knownProcessorsList.SetBinding(ExtendedStackLayout.ItemsSourceProperty, "KnownProcessors");
            var knownItemLoader = new KnownProcessorTemplate { root = this };
            var knownItemTemplate = new DataTemplate(knownItemLoader.LoadDataTemplate);
            knownItemLoader.parentValues = new object[] { knownItemTemplate, knownProcessorsList, knownProcessorsLayout, knownProcessorsFrame, cardsLayout, scrollView, contentGrid, rootGrid, this };
            knownProcessorsList.SetValue(ExtendedStackLayout.ItemTemplateProperty, knownItemTemplate);
            var knownSeparatorLoader = new KnownProcessorSeparatorTemplate { root = this };
            var knownSeparatorTemplate = new DataTemplate(knownSeparatorLoader.LoadDataTemplate);
            knownSeparatorLoader.parentValues = new object[] { knownSeparatorTemplate, knownProcessorsList, knownProcessorsLayout, knownProcessorsFrame, cardsLayout, scrollView, contentGrid, rootGrid, this };
            knownProcessorsList.SetValue(ExtendedStackLayout.SeparatorItemTemplateProperty, knownSeparatorTemplate);
            knownProcessorsLayout.Children.Add(knownProcessorsList);
            knownProcessorsFrame.Content = knownProcessorsLayout;
            cardsLayout.Children.Add(knownProcessorsFrame);

            scrollView.SetValue(ExtendedScrollview.ViewContentProperty, cardsLayout);
            contentGrid.Children.Add(scrollView);

            var actionButtons = new MainActionButtonsControl { Margin = new Thickness(20) };
            Grid.SetRow(actionButtons, 1);
            actionButtons.SetValue(MainActionButtonsControl.PrimaryAutomationIdProperty, "ProcessorsPageNextButton");
            actionButtons.SetBinding(MainActionButtonsControl.PrimaryButtonCommandProperty, "NextCommand");
            actionButtons.SetValue(MainActionButtonsControl.PrimaryButtonTextProperty, AppResource.General_Next_btn);
            actionButtons.SetValue(MainActionButtonsControl.SecondaryAutomationIdProperty, "ProcessorsPageCancelButton");
            actionButtons.SetBinding(MainActionButtonsControl.SecondaryButtonCommandProperty, "CancelCommand");
            actionButtons.SetValue(MainActionButtonsControl.SecondaryButtonTextProperty, AppResource.General_Cancel_btn);
            contentGrid.Children.Add(actionButtons);
            rootGrid.Children.Add(contentGrid);

            var spinner = new SpinnerControl();
            spinner.SetBinding(SpinnerControl.IsBusyProperty, "IsBusy");
            rootGrid.Children.Add(spinner);

            var demoControl = new DemoControl { IsVisible = Settings.IsDemoMode };
            rootGrid.Children.Add(demoControl);

            Content = rootGrid;
        }

        /// <summary>
        /// Looks in the page's own dictionary first, then falls back to the application resources.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Serial and EUID labels sit at index 1 inside the first grid of row children 1 and 2.
        /// </summary>
        private void SelectRadio_Tapped(object sender, EventArgs e)
        {
            Grid row = (Grid)sender;
            var readerSerial = (Grid)row.Children[1];
            var readerEuid = (Grid)row.Children[2];

            var serial = (Label)((Grid)readerSerial.Children[0]).Children[1];
            var euid = (Label)((Grid)readerEuid.Children[0]).Children[1];

            ((ProcessorsViewModel)BindingContext).SelectRadioButton(serial.Text, euid.Text);
        }

        private void SelectDropdown_Tapped(object sender, EventArgs e)
        {
            Grid row = (Grid)sender;
            var readerSerial = (Grid)row.Children[1];
            var readerEuid = (Grid)row.Children[2];

            var serial = (Label)readerSerial.Children[0];
            var euid = (Label)readerEuid.Children[0];

            var processorsCollection = row.Parent as StackLayout;

            var dropdown = (processorsCollection?.Children[1]) as StackLayout;

            // Selects only when the dropdown is already open and the row's serial differs from
            // CurrentSerial. It then toggles, so tapping an open dropdown both selects and closes
            // it.
            if (dropdown?.IsVisible == true && serial.Text != ((ProcessorsViewModel)BindingContext).CurrentSerial)
            {
                ((ProcessorsViewModel)BindingContext).SelectDropdownButton(serial.Text, euid.Text);
            }

            ToggleDropdown(dropdown);
        }

        private void ToggleDropdown(StackLayout dropdown)
        {
            if (dropdown?.IsVisible != false)
            {
                dropdown.IsVisible = false;
            }
            else
            {
                dropdown.IsVisible = true;
            }
        }

        /// <summary>
        /// In the tapped grid, the first child grid holds the serial label at 0 and the EUID label
        /// at 1. The dropdown holding that grid is hidden before the processor is marked confirmed.
        /// </summary>
        private void TapGestureRecognizer_Confirm_Tapped(object sender, EventArgs e)
        {
            var serial = (Label)((Grid)((Grid)sender).Children[0]).Children[0];
            var euid = (Label)((Grid)((Grid)sender).Children[0]).Children[1];

            var dropdown = ((Grid)sender).Parent as StackLayout;

            dropdown.IsVisible = false;

            ((ProcessorsViewModel)BindingContext).MarkAsConfirmed(serial.Text, euid.Text);
        }
    }
}
