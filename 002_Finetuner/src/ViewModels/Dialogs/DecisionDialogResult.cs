/*
 * Three outcomes of a decision dialog; Cancelled is the default zero value.
 */
namespace Finetuner.ViewModels.Dialogs
{
	public enum DecisionDialogResult
	{
		Cancelled,
		Accepted,
		Rejected,
	}
}
