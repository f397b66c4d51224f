using Xamarin.Forms;

namespace Finetuner.Controls
{
    /// <summary>
    /// Attached property that lets an element's AutomationId be bound (AutomationId itself can be
    /// set only once, so it is copied over when the bound value first arrives).
    /// </summary>
    public static class AutomationBinding
    {
        public static readonly BindableProperty AutomationIdProperty =
            BindableProperty.CreateAttached("AutomationId", typeof(string), typeof(AutomationBinding), null, propertyChanged: OnAutomationIdChanged);

        public static string GetAutomationId(BindableObject view) => (string)view.GetValue(AutomationIdProperty);

        public static void SetAutomationId(BindableObject view, string value) => view.SetValue(AutomationIdProperty, value);

        private static void OnAutomationIdChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is Element element && element.AutomationId == null)
                element.AutomationId = (string)newValue;
        }
    }
}
