/*
 * Makes the page's list taller than its root layout, redoing this each time the page is given a
 * new size.
 */
using GasDetectionTraining.Xfvvm;
using GasDetectionTraining.ViewModels;
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
	public partial class ChoosePhaseEditorView : ContentPage
	{
		private readonly StackLayout _rootLayout;
		private readonly ListView _listView;

		public ChoosePhaseEditorView()
		{
			InitializeComponent();
			_rootLayout = uxRootLayout;
			_listView = uxListView;
		}

		protected override void OnSizeAllocated(
			double width, double height )
		{
			base.OnSizeAllocated( width, height );
			// The list ends up 90 units taller than the root layout's current height.
			_listView.HeightRequest = _rootLayout.Height + 90;
		}
	}
}
