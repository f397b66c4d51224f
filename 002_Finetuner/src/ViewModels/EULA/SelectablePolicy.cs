/*
 * Wraps one policy for display as a togglable row: identity, mandatory flag and sort key are fixed
 * at construction, and only IsAccepted changes.
 */
namespace Finetuner.ViewModels.EULA
{
    public class SelectablePolicy:BaseViewModel
    {
	    private bool isAccepted;

        public SelectablePolicy(long id, string name, bool isAccepted, string title, int sortIndex, bool isMandatory)
        {
            Id = id;
            Name = name;
	        IsAccepted = isAccepted;
	        // Title is inherited from BaseViewModel and holds the localized policy title.
	        Title = title;
	        SortIndex = sortIndex;
	        IsMandatory = isMandatory;
        }
	    
	    /// <summary>
	    /// Observable, so a PoliciesViewModel listening to PropertyChanged re-checks mandatory
	    /// rejections whenever the user toggles this value.
	    /// </summary>
	    public bool IsAccepted
	    {
		    get => isAccepted;
		    set => SetObservableProperty(ref isAccepted, value);
	    }

	    public bool IsMandatory { get; }

	    public long Id { get; }

	    public int SortIndex { get; }

	    public string Name { get; }
    }
}
