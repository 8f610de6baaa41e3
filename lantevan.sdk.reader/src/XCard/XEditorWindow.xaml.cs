/*
 * Hosts an editable diagram view model and hands it to Saved when the window closes with Result
 * set to true. ShowDialog hides the textbook overlay's page buttons and shows the window. Closing
 * shows those buttons again and activates the overlay.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace lantevan.sdk.reader.XCard
{
	/// <summary>
	/// XEditorWindow.xaml 的交互逻辑
	/// </summary>
	public partial class XEditorWindow : Window, IComponentConnector
	{
	    public ViewModels.DiagramMainViewModel ViewModel
	    {
	        get { return (ViewModels.DiagramMainViewModel)DataContext; }
	    }

	    public Action<ViewModels.DiagramMainViewModel> Saved { get; set; }

	    public bool Result { get; set; }

	    public XEditorWindow(string bookId, Window owner)
	    {
	        InitializeComponent();
	        Owner = owner;
            var vm = new ViewModels.DiagramMainViewModel(true,bookId);
            DataContext = vm;
            Closing += XEditorWindow_Closing;
	    }

	    private void XEditorWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
	    {
            System.Windows.Application.Current.Windows.OfType<View.TextbookOverlay>().FirstOrDefault()?.SetPageButtonVisible(true);
            (Application.Current.Windows.OfType<View.TextbookOverlay>().FirstOrDefault())?.Activate();
            
            SELMELIO.Utilities.VisualHelper.CorrectMouseCapture(View.Textbook.BaseBookReader.Instance);
            Closing -= XEditorWindow_Closing;
            // Saved runs only if Result was set to true before closing.
            if (!Result) return;
            Saved?.Invoke(ViewModel);
	    }
        
	    public bool ShowDialog()
	    {
            // Application.Current.Windows already includes this window, so any count other than
            // one means another editor is open and nothing is shown.
            if (Application.Current.Windows.OfType<XEditorWindow>().Count() != 1)
            {
                return false;
            }

            Application.Current.Windows.OfType<View.TextbookOverlay>().FirstOrDefault()?.SetPageButtonVisible(false);
                
	        Show();
	        return true;
	    }


    }
}
