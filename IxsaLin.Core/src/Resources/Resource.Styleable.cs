// Stand-in for the Android build's generated half of Resource: the app's own attribute arrays, which UpdateIdValues hands to ZXing.
namespace IxsaLin.Core
{
	public partial class Resource
	{
		public partial class Styleable
		{
			/// <summary>
			/// None of these has an initialiser, so every array is null until it is assigned.
			/// </summary>
			public static int[] ActionBar, ActionBarLayout, ActionMenuItemView, ActionMenuView, ActionMode,
				ActivityChooserView, AlertDialog, AppBarLayout, AppBarLayout_LayoutParams, AppCompatTextView, CardView,
				CollapsingAppBarLayout_LayoutParams, CollapsingToolbarLayout, CompoundButton, CoordinatorLayout,
				CoordinatorLayout_LayoutParams, DrawerArrowToggle, FloatingActionButton, LinearLayoutCompat,
				LinearLayoutCompat_Layout, ListPopupWindow, MediaRouteButton, MenuGroup, MenuItem, MenuView,
				NavigationView, PopupWindow, PopupWindowBackgroundState, ScrimInsetsFrameLayout,
				ScrollingViewBehavior_Params, SearchView, SnackbarLayout, Spinner, SwitchCompat, TabLayout,
				TextAppearance, TextInputLayout, Toolbar, View, ViewBackgroundHelper, ViewStubCompat;
		}
	}
}
