/*
 * Code-behind for the main window: it loads the saved settings, applies a usage-period check,
 * hands the settings to the view model, and lets the user reorder stock entries in a list by drag
 * and drop. The view model is saved when the window closes and whenever the stock list selection
 * changes. Dragging relies on three fields set on mouse-down, checked on mouse-move and cleared on
 * button release or after a drop, so the drop handler depends on the mouse-down handler having run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Security.Principal;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// MainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class MainWindow : Window
	{
		private static NLog.ILogger logger = NLog.LogManager.GetCurrentClassLogger();

		public MainWindow()
		{
			InitializeComponent();
			var defaultVal = new MainWindowM();
			// Falls back to the defaults when deserialization yields null, so later code never
			// sees a null model.
			var mainWindowM = XmlHelper.DeserializeXml<MainWindowM>(defaultVal, global::Properties.StoragePaths.GetSettingsFilePath(), PassGen.Pass) ?? defaultVal;
		    // Stored on the model so the next save records this start, and used as the current
		    // time compared with the limit below.
		    mainWindowM.LastBootDateTime = DateTime.Now;

		    // Only AppType 1 and 2 carry a usage deadline; other values skip the check.
		    if (mainWindowM.AppType == 1 || mainWindowM.AppType == 2)
		    {
		        // A default DateTime marks no deadline set, so such models never expire here.
		        if (mainWindowM.LimitDateTime != new DateTime())
		        {
		            if (mainWindowM.LastBootDateTime > mainWindowM.LimitDateTime)
		            {
		                // Expiry drops the app to type 0 and clears the deadline, then saves at
		                // once, before any view model exists.
		                mainWindowM.AppType = 0;
		                mainWindowM.LimitDateTime = new DateTime();
		                XmlHelper.SerializeXml(mainWindowM, global::Properties.StoragePaths.GetSettingsFilePath(), PassGen.Pass);
		                logger.Info("期限が切れたので終了");
		                MessageBox.Show("利用期間が終了しました");
		            }
		        }
		    }

			// Receives the model after any expiry downgrade, and construction continues after the
			// message, so an expired app opens as type 0.
			this.DataContext = new MainWindowVM(mainWindowM);

            this.RefreshIntervalComboBox.ItemsSource = new int[] { 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000 };

			// The DataContext check skips saving if the context is not a MainWindowVM.
			this.Closed += (_, __) =>
			{
				var vm = this.DataContext as MainWindowVM;
				if (vm != null)
				{
					vm.Save();
				}
			};
		}

		/// <summary>
		/// Saves on every selection change, so the selection is written without waiting for the
		/// window to close.
		/// </summary>
		private void StockListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var vm = this.DataContext as MainWindowVM;
			if (vm != null)
			{
				vm.Save();
			}
		}

		#region 一覧個別クリア

		private FrameworkElement GetFrameworkElement(ItemsControl itemsControl, DependencyObject dependencyObject)
		{
			if (itemsControl == null || dependencyObject == null)
			{
				return null;
			}

			// ContainerFromElement walks up from the clicked element to the item container holding
			// it, giving null when the click was not inside any item.
			return itemsControl.ContainerFromElement(dependencyObject) as FrameworkElement;
		}

		private object GetItemByItemsControlAndDependencyObject(ItemsControl itemsControl, DependencyObject dependencyObject)
		{
			var frameworkElement = GetFrameworkElement(itemsControl, dependencyObject);
			return frameworkElement == null ? null : frameworkElement.DataContext;
		}

		private int? GetIndexByItemsControlAndObject(ItemsControl itemsControl, object targetItem)
		{
			// A null targetItem makes IndexOf return -1, which becomes null here.
			var items = itemsControl.ItemsSource as IList<StockInfo>;
			var index = items.IndexOf((StockInfo)targetItem);
			return index == -1 ? (int?)null : index;
		}

		#region D&D

		/// <summary>
		/// Private data format name, so the enter, over and drop handlers recognise only drags
		/// started in this window.
		/// </summary>
		private const string DragOverFindListBoxDataKey = "d570863f-ef26-42a6-8c76-297ab5a8c00e";

		/// <summary>
		/// dragStartPoint having a value means a mouse-down landed on an item and a drag may start.
		/// </summary>
		private Point? dragStartPoint = null;
		private int? dragStartIndex = null;
		private DataObject dataObject = null;

		private void ReleaseDrag()
		{
			this.dragStartPoint = null;
			this.dragStartIndex = null;
			this.dataObject = null;
		}

		private bool InDragThreshold(Vector distance)
		{
			// True once the pointer has moved beyond the system minimum drag distance on either
			// axis, e.g. a purely horizontal move past MinimumHorizontalDragDistance.
			return SystemParameters.MinimumHorizontalDragDistance < Math.Abs(distance.X) || SystemParameters.MinimumVerticalDragDistance < Math.Abs(distance.Y);
		}

		/// <summary>
		/// ドラッグイベントを実装したListBoxのドラッグ(Move)処理
		/// </summary>
		private void ItemsControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var itemsControl = sender as ItemsControl;
			if (itemsControl != null)
			{
				var frameworkElement = e.OriginalSource as FrameworkElement;
				if (frameworkElement != null)
				{
					var item = GetItemByItemsControlAndDependencyObject(itemsControl, frameworkElement);
					if (item != null)
					{
						this.dataObject = new DataObject(DragOverFindListBoxDataKey, item);
						this.dragStartIndex = GetIndexByItemsControlAndObject(itemsControl, item);
						// Kept in screen coordinates, matching how the mouse-move handler measures
						// the distance.
						this.dragStartPoint = itemsControl.PointToScreen(e.GetPosition(itemsControl));
					}
				}
			}
		}

		private void ItemsControl_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			var itemsControl = sender as ItemsControl;
			if (itemsControl != null)
			{
				if (this.dragStartPoint.HasValue)
				{
					var nowPos = itemsControl.PointToScreen(e.GetPosition(itemsControl));
					var distance = nowPos - this.dragStartPoint.Value;
					if (InDragThreshold(distance))
					{
						// DoDragDrop blocks until the drag ends, so the drop handler runs inside
						// this call and the state is cleared only afterwards.
						DragDrop.DoDragDrop(itemsControl, this.dataObject, DragDropEffects.Move);
						ReleaseDrag();
					}
				}
			}
		}

		private void ItemsControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Releasing before the threshold is crossed cancels the pending drag, so a plain click
			// never starts one.
			ReleaseDrag();
		}

		private void ItemsControl_PreviewDrop(object sender, DragEventArgs e)
		{
			var itemsControl = sender as ItemsControl;
			if (itemsControl != null)
			{
				var items = itemsControl.ItemsSource as IList<StockInfo>;
				if (this.dataObject == null)
				{
					return;
				}
				var item = this.dataObject.GetData(DragOverFindListBoxDataKey);
				var depObj = e.OriginalSource as DependencyObject;
				var dropItem = GetItemByItemsControlAndDependencyObject(itemsControl, depObj);
				var dropIndex = GetIndexByItemsControlAndObject(itemsControl, dropItem);
				// Drops outside any item, onto the starting item, or without a recorded start
				// index leave the list unchanged.
				if (!dragStartIndex.HasValue)
				{
					return;
				}

				if (!dropIndex.HasValue)
				{
					return;
				}
				if (dragStartIndex == dropIndex)
				{
					return;
				}

				// Removing then inserting at the target's index puts the item where the target
				// was: in [A,B,C,D], dragging A onto C gives [B,C,A,D], and dragging D onto B
				// gives [A,D,B,C].
				items.Remove((StockInfo)item);
				items.Insert(dropIndex.Value, (StockInfo)item);

				ReleaseDrag();
			}
		}

		private void ItemsControl_PreviewDragEnter(object sender, DragEventArgs e)
		{
			// Move is allowed only for this window's own data format and only when the event
			// source is the handling control itself.
			if (e.Data.GetDataPresent(DragOverFindListBoxDataKey) && sender == e.Source)
			{
				e.Effects = DragDropEffects.Move;
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}
			// Marking the event handled keeps default drag handling from replacing the chosen
			// effect.
			e.Handled = true;
		}

		private void ItemsControl_PreviewDragLeave(object sender, DragEventArgs e)
		{
		}

		private void ItemsControl_PreviewDragOver(object sender, DragEventArgs e)
		{

			// Repeats the DragEnter test on each move so the effect stays set while hovering.
			if (e.Data.GetDataPresent(DragOverFindListBoxDataKey) && sender == e.Source)
			{
				e.Effects = DragDropEffects.Move;
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}
			e.Handled = true;
		}
		#endregion
		#endregion
	}
}
