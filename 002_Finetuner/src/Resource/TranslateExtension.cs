using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Resource
{
    /// <summary>
    /// {resource:Translate Name}: the AppResource text of that name in the current culture.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider) =>
            Text == null ? string.Empty : AppResource.ResourceManager.GetString(Text, AppResource.Culture);
    }
}
