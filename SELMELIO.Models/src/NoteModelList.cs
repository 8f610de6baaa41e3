/*
 * An observable list of NoteModel items that adds no members of its own.
 */
using System.Collections.ObjectModel;


namespace SELMELIO.Models
{
    public class NoteModelList : ObservableCollection<NoteModel>
    {


    }
}
