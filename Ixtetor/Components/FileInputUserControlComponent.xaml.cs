using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ixtetor.Common.Core.Workflow;
using Ixtetor.Components.ViewModel;
using Ixtetor.UI.Forms;

namespace Ixtetor.Components
{
    public class FileInputUserControlComponent : InputUserControlComponent
    {
        public FileInputUserControlComponent()
        {
            // The base constructor has already created its InputUserControlVM and made it the
            // DataContext; it is stored on the VM property that InputUserControlComponent declares.
            VM = (InputUserControlVM)DataContext;
            VM.Image = "/Content/Images/move1.jpg";
            // The full type name is stored, here "Ixtetor.Components.FileInputUserControlComponent";
            // a subclass would store its own name instead.
            ComponentType = GetType().FullName;
            Configuration = new ComponentConfiguration();
            Configuration.ConfigurationItems = new List<ConfigurationItem>();
            // FilePath starts as an empty string rather than null.
            Configuration.ConfigurationItems.Add(new ConfigurationItem() { Name = "FilePath", Value = "" });
        }
    }
}
