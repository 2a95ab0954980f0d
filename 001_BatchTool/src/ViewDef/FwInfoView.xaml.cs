/*
 * Runs batch firmware actions on a set of devices. Each action takes the devices whose IsSelected
 * is set, calls CameraUtil.InitEcho on that list, then makes one CameraUtil call per device.
 * Store-factory, the .bin upload and the folder uploads run on a worker task with the grid
 * disabled, and EndBatch re-enables it on the UI thread. Restore-factory runs its loop directly on
 * the UI thread. HackView, called once from the constructor, hides the internal-only buttons.
 */
using System.Windows.Controls;

namespace BatchTool.ViewDef
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Win32;
    using System.Windows;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    public partial class FwInfoView : UserControl
    {
        /// <summary>
        /// Shared with the caller, so selection changes made elsewhere are seen at click time. Each
        /// handler snapshots the selected items with ToList, so the worker loop never enumerates
        /// the live collection.
        /// </summary>
        private readonly ObservableCollection<DeviceInfo> _deviceInfos;
        
        public FwInfoView(ObservableCollection<DeviceInfo> deviceInfos)
        {
            this.InitializeComponent();
            _deviceInfos = deviceInfos;

            // Must follow InitializeComponent, since HackView touches the named buttons that it
            // creates.
            HackView();
        }

        private void btnChoose_Click(object sender, RoutedEventArgs e)
        {
            // Only fills txtFile, and the handler that uses the path checks it later. The .bin
            // upload wants a file there, while the folder uploads read the same text as a
            // directory.
            OpenFileDialog d = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".bin"
            };

            if (d.ShowDialog() == true)
            {
                txtFile.Text = d.FileName;
            }
        }

        private void btnStoreFactory_Click(object sender, RoutedEventArgs e)
        {
            // An empty selection returns before any confirmation or echo setup.
            var items = _deviceInfos.Where(x => x.IsSelected).ToList();
            if (items.Count == 0)
            {
                return;
            }

            if (MessageBox.Show(MVVM.LanguageManager.GetValue("StoreFactory"), "", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            }

            CameraUtil.InitEcho(items);

            // Disabled before the task starts so no second batch can be launched; only EndBatch
            // turns it back on.
            grid.IsEnabled = false;

            // The continuation runs on the UI thread's synchronization context, so EndBatch may
            // touch grid. A throw for any device stops the rest of the loop and reaches EndBatch
            // as the fault.
            Task.Factory.StartNew(() =>
            {
                foreach (var i in items)
                {
                    // Waits half a second before each device, including the first.
                    Thread.Sleep(500);
                    CameraUtil.StoreFactory(i);
                }
            }).ContinueWith(EndBatch, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void btnUploadBin_Click(object sender, RoutedEventArgs e)
        {
            var items = _deviceInfos.Where(x => x.IsSelected).ToList();
            if (items.Count == 0)
            {
                return;
            }

            var fn = txtFile.Text;
            // The suffix check is case-sensitive: "fw.BIN" fails EndsWith(".bin"), and the click
            // silently does nothing.
            if (!File.Exists(fn) || !fn.EndsWith(".bin"))
            {
                return;
            }

            CameraUtil.InitEcho(items);

            grid.IsEnabled = false;

            Task.Factory.StartNew(() =>
            {
                foreach (var i in items)
                {
                    CameraUtil.UploadFile_Bin(i, fn);
                }
            }).ContinueWith(EndBatch, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Shared by the folder-upload buttons. ft is passed straight to CameraUtil.UploadFile_XXX,
        /// and each button supplies its own constant.
        /// </summary>
        private void fw_uploadFile(int ft)
        {
            var items = _deviceInfos.Where(x => x.IsSelected).ToList();
            if (items.Count == 0)
            {
                return;
            }

            var dir = txtFile.Text;
            // A missing folder returns silently, before InitEcho runs and before the grid is
            // disabled.
            if (!Directory.Exists(dir))
            {
                return;
            }

            CameraUtil.InitEcho(items);

            grid.IsEnabled = false;

            Task.Factory.StartNew(() =>
            {
                foreach (var i in items)
                {
                    CameraUtil.UploadFile_XXX(i, dir, ft);
                }
            }).ContinueWith(EndBatch, TaskScheduler.FromCurrentSynchronizationContext());

        }

        private void btnUploadCali_Click(object sender, RoutedEventArgs e)
        {
            fw_uploadFile(1);
        }

        private void btnUploadCali2_Click(object sender, RoutedEventArgs e)
        {
            fw_uploadFile(4);
        }

        private void btnUploadCali3_Click(object sender, RoutedEventArgs e)
        {
            fw_uploadFile(5);
        }

        private void btnUploadC2m_Click(object sender, RoutedEventArgs e)
        {
            fw_uploadFile(7);
        }

        private void btnUploadC2m2_Click(object sender, RoutedEventArgs e)
        {
            fw_uploadFile(8);
        }

        private void btnUploadGaoWen_Click(object sender, RoutedEventArgs e)
        {
            fw_uploadFile(11);
        }

        private void btnRestoreFactory_Click(object sender, RoutedEventArgs e)
        {
            var items = _deviceInfos.Where(x => x.IsSelected).ToList();
            if (items.Count == 0)
            {
                return;
            }

            if (MessageBox.Show(MVVM.LanguageManager.GetValue("RestoreFactory"), "", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            }

            CameraUtil.InitEcho(items);

            // Runs synchronously on the UI thread, with the grid left enabled and no EndBatch. An
            // exception for any device propagates out of the click handler.
            foreach (var i in items)
            {
                CameraUtil.RestoreFactory(i);
            }
        }

        /// <summary>
        /// Runs on the UI thread after a batch: a fault that stopped the batch is shown, and the
        /// grid is enabled again either way.
        /// </summary>
        private void EndBatch(Task batch)
        {
            if (batch.IsFaulted)
            {
                MessageBox.Show(batch.Exception.GetBaseException().Message);
            }
            grid.IsEnabled = true;
        }

        private void HackView()
        {
            // When the flag is false the buttons are made Hidden, which keeps their layout space,
            // rather than Collapsed.
            if (!AppConfig.__isInternal)
            {
                btnStoreFactory.Visibility = Visibility.Hidden;

                btnUploadCali.Visibility = Visibility.Hidden;
                btnUploadCali2.Visibility = Visibility.Hidden;
                btnUploadCali3.Visibility = Visibility.Hidden;
                btnUploadC2m.Visibility = Visibility.Hidden;
                btnUploadC2m2.Visibility = Visibility.Hidden;
                btnUploadGaoWen.Visibility = Visibility.Hidden;
            }
        }
    }
}
