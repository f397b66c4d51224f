/*
 * View model whose busy flag starts out as the isSpinning argument.
 */
using Finetuner.Resource;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Base
{
  public class StartupViewModel : BaseViewModel
  {
    public StartupViewModel(bool isSpinning = false)
    {
      IsBusy = isSpinning;
    }
  }
}
