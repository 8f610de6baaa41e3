/*
 * Observable list of AnnotInfoModel entries that raises change notifications for bound views.
 */
using SELMELIO.Models;
using System.Collections.ObjectModel;

namespace SELMELIO.Models
{
	public class AnnotInfoModelList : ObservableCollection<AnnotInfoModel>
	{

	}
}
