/*
 * Code-behind for the data source page. When the main window's view model is an
 * AtMainWindowViewModel, the constructor binds this control's DataContext to that view model's
 * DataSourcePage.Value. The help button shows a fixed dialog explaining each data source field,
 * using the dialog's [b] and [i] formatting tags. Each type combo box subscribes to DropDownOpened
 * when it loads. When a list opens, the box's Tag is used as a data source ID to find the matching
 * entry in the page view model and run that entry's DropDownOpen command.
 */
using System;
using System.Linq;
using AtUI.Pages.ViewModels;
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AtUI.Pages
{
    public partial class AtUIDataSource : UserControl
    {
        public AtUIDataSource()
        {
            InitializeComponent();
            if(Application.Current.MainWindow.DataContext is AtMainWindowViewModel)
            {
                // The binding has no Source, so its path resolves against the DataContext
                // inherited from the parent, and the result replaces that context for this control
                // and its children.
                BindingOperations.SetBinding(this, DataContextProperty, new Binding() { Path = new PropertyPath("DataSourcePage.Value") });
            }
        }

        private void dataSource_HelpClick(object sender, RoutedEventArgs e)
        {
            ModernDialog.ShowMessage("Data Sources provide data to be included in the final 3D PDF, either directly through Widgets or as attachments. They are linked to their respective file when running 3D-SUITE (using the Data Source ID as the parameter name)." + Environment.NewLine + Environment.NewLine +
                "[b]ID*[/b]" + Environment.NewLine + "Specifies the parameter name that will be used to link the Data Source with its file. Note: One ENF data source must have \"inputfile\" as its ID." + Environment.NewLine +
                "[b]Type*[/b]" + Environment.NewLine + "Specifies the file type of the input Data Source. Note that [i]Others[/i] type Data Sources can only be added as attachments to the final 3D PDF, and the Attachment checkbox will need to be checked." + Environment.NewLine +
                "[b]Encoding*[/b]" + Environment.NewLine + "Specifies the encoding of a Data Source. Note that the option is only available for some Data Sources." + Environment.NewLine +
                "[b]Attachment[/b]" + Environment.NewLine + "Specifies if the Data Source is added as an attachment (checked) or not (unchecked)." + Environment.NewLine +
                "[b]Description[/b]" + Environment.NewLine + "Specifies the description of the Data Source when added as an attachment." + Environment.NewLine + Environment.NewLine +
                "* [i]Item is required[/i]", "Help", MessageBoxButton.OK, null);
        }

        private void SelectDataSourceTypeComboBox_Loaded(object sender, EventArgs e)
        {
            var comboBox = (ComboBox) sender;
            // Removing the handler before adding it keeps exactly one subscription, even when
            // Loaded fires again after the control is put back into the visual tree.
            comboBox.DropDownOpened -= SelectDataSourceTypeComboBox_DropDownOpened;
            comboBox.DropDownOpened += SelectDataSourceTypeComboBox_DropDownOpened;
        }

        private void SelectDataSourceTypeComboBox_DropDownOpened(object sender, EventArgs e)
        {
            var comboBoxElement = sender as FrameworkElement;
            // A box without a Tag has no ID to look up, so opening it does nothing.
            if (comboBoxElement?.Tag == null)
            {
                return;
            }

            // The view model is read through the static AtMainWindow.MainWindowViewModel, not
            // through this control's DataContext; a null anywhere in the chain, or a page of
            // another type, ends the handler.
            if (!(AtMainWindow.MainWindowViewModel?.DataSourcePage?.Value is AtDataSourcePageViewModel atDataSourcePageViewModel))
            {
                return;
            }

            // The Tag's string form is compared with each entry's Id.Value, and the first match
            // wins. With no match the entry is null, and the null-conditional call below skips the
            // command.
            var dataSourceEntry = atDataSourcePageViewModel.DataSources.FirstOrDefault(ds => ds.Id.Value == comboBoxElement.Tag.ToString());
            dataSourceEntry?.DropDownOpen?.Execute();
        }
    }
}
