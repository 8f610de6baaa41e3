/*
 * Code-behind for an editor of a card with a front and a back side, driven by a
 * RotateCardMainViewModel. The public constructor builds a view model for the book id and swaps in
 * the supplied model when there is one. It then hooks the view model's events, and they are
 * unhooked on close. When the view model switches sides, the toolbar is retargeted and selections
 * on both sides are cleared.
 */
using lantevan.sdk.reader.XCard.Items;
using lantevan.sdk.reader.XCard.Models;
using lantevan.sdk.reader.XCard.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DiagramDesigner.RotateCard
{
    public partial class RotateCardEditor
    {
        public RotateCardMainViewModel Vm { get; set; }

        private RotateCardEditor()
        {
            InitializeComponent();

            this.Closed += RotateCardEditor_Closed;
        }

        /// <summary>
        /// When data is null, the view model keeps the MainModel it created itself.
        /// </summary>
        public RotateCardEditor(string bookId, CardMainModel data)
            : this()
        {
            var viewModel = new RotateCardMainViewModel(true, bookId);
            if (data != null)
            {
                viewModel.MainModel = data;
            }
            InitalData(viewModel);
        }

        void InitalData(RotateCardMainViewModel value)
        {
            Vm = value;
            Vm.RasisEvent();

            Vm.PropertyChanged += Vm_PropertyChanged;
            DataContext = Vm;

            // Set once here because Vm_PropertyChanged only reacts to later changes of
            // IsSelectedFront.
            ToolBar.DataContext = Vm.IsSelectedFront ? Vm.MainModel.FrontViewModel : Vm.MainModel.BackViewModel;
        }

        void Vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "IsSelectedFront") return;
            ToolBar.DataContext = Vm.IsSelectedFront ? Vm.MainModel.FrontViewModel : Vm.MainModel.BackViewModel;
            var backSelected = Vm.MainModel.BackViewModel.Components.Where(p => p.IsSelected).ToList();
            var frontSelected = Vm.MainModel.FrontViewModel.Components.Where(p => p.IsSelected).ToList();
            // Both sides are cleared so that no component stays selected on the side that just
            // went out of view.
            backSelected.ForEach(p => p.IsSelected = false);
            frontSelected.ForEach(p => p.IsSelected = false);
        }

        private void RotateCardEditor_Closed(object sender, EventArgs e)
        {
            // Detaching here keeps the view model's event list from holding on to this closed
            // editor.
            this.Closed -= RotateCardEditor_Closed;

            Vm.UnRasisEvent();
            Vm.PropertyChanged -= Vm_PropertyChanged;
        }

        private void Selector_OnSelected(object sender, RoutedEventArgs e)
        {
        }
    }
}
