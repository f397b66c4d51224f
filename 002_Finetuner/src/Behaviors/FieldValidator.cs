/*
 * Validates text entries by length as the user types, and treats the first-name and processor-name
 * fields as required. The field kind is recognised by comparing the entry's placeholder, ignoring
 * case, with the matching localized resource strings. The result goes to the read-only IsValid
 * property and is shown by colouring the text and border. The attached entry must be an
 * ExtendedEntry for the border cast to succeed.
 */
using System;
using Finetuner.Controls;
using Finetuner.Resource;
using Xamarin.Forms;

namespace Finetuner.Behaviors
{
    /// <summary>
    /// Name field-specific Behavior added to <see cref="Entry"/> components.
    /// </summary>
    public class FieldValidator : Behavior<Entry>
    {
        static readonly BindablePropertyKey isValidPropertyKey =
            BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(FieldValidator), default(bool));

        public static readonly BindableProperty IsValidProperty = isValidPropertyKey.BindableProperty;

        public static readonly BindableProperty LabelToShowProperty =
            BindableProperty.Create(nameof(LabelToShow), typeof(Label), typeof(FieldValidator), null, BindingMode.OneWay);

        /// <summary>
        /// Defaults to 21, and the checks below use a strict less-than, so a valid value has at
        /// most 20 characters.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(FieldValidator), 21, BindingMode.OneWay);

        public Label LabelToShow
        {
            get => (Label)GetValue(LabelToShowProperty);
            set => SetValue(LabelToShowProperty, value);
        }
        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            private set => SetValue(isValidPropertyKey, value);
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
            bindable.BindingContextChanged += ( sender, _ ) => BindingContext = ((BindableObject)sender).BindingContext;
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            // Required fields need text that is not blank after trimming, and they check the
            // untrimmed length. With the default 21, a 20-character name passes, while a value
            // made only of spaces fails.
            if ( string.Compare(entry.Placeholder, AppResource.UserPage_FirstName_txt, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                string.Compare(entry.Placeholder, AppResource.UserPage_Hardware_ProcessorNamePlaceholder_txt, StringComparison.InvariantCultureIgnoreCase) == 0 )
            {
                // These fields can never be blank.
                IsValid = !string.IsNullOrEmpty(entry.Text.Trim()) && entry.Text.Length < MaxLength;
            }
            else
            {
                // Optional fields may be empty and are measured after trimming, so leading or
                // trailing spaces never push them over the limit.
                IsValid = entry.Text.Trim().Length < MaxLength;
            }
            entry.TextColor = IsValid ? (Color) Application.Current.Resources["MediumGrayTextColor"] : Color.Red;
            ((ExtendedEntry)sender).BorderColor = IsValid ? (Color)Application.Current.Resources["DisabledImageColor"] : Color.Red;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
        }
    }
}
