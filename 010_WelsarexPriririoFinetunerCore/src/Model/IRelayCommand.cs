/*
 * An ICommand whose owner can raise CanExecuteChanged so that bound controls query CanExecute
 * again.
 */
using System.Windows.Input;

namespace Welsarex.Priririo.Finetuner.Core.Model
{
	public interface IRelayCommand : ICommand
	{
		void RaiseCanExecuteChanged();
	}
}
