/*
 * Input-node view model adding an image path and a string map; Properties starts null until
 * assigned.
 */
using System.Collections.Generic;
using Ixtetor.Components.ViewModel;
using Ixtetor.Services;
using Ixtetor.UI.Forms;

namespace Ixtetor.Components
{
    public class InputUserControlVM : ComponentViewModel
    {
        public string Image { get; set; }
        public Dictionary<string, string> Properties { get; set; }


    }
}
