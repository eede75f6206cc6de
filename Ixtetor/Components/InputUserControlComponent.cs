/*
 * Gives nodes an InputUserControlVM view model; the public VM below stays null until a subclass
 * assigns it, since the base constructor fills only its own VM.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtetor.Common.Core.Workflow;
using Ixtetor.Components.View;
using Ixtetor.Components.ViewModel;

namespace Ixtetor.Components
{
    public class InputUserControlComponent : IxtetorComponent
    {

        public InputUserControlComponent() : base(typeof(InputUserControlVM))
        {
        }
        public InputUserControlVM VM { get; set; }
    }

}
