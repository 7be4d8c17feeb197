using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using UISupportGeneric.UI;

namespace UISupportBlazor
{
    public partial class ObjectArray : ComponentBase
    {
        /// <summary>
        /// An action specifying what to do in case of a change to the method (typically, to refresh the owning container)
        /// </summary>
        [Parameter, EditorRequired]
        public Action RefreshContainer { get; set; }

        [Parameter, EditorRequired]
        public TableUISupport? Array { get; set; }

        /// <summary>
        /// Option values must be integer strings, since int.Parse throws otherwise; a null value or
        /// null Array leaves the selection unchanged.
        /// </summary>
        private void OnSelect(ChangeEventArgs args)
        {
            if (args.Value is not null)
                Array?.SetSelected(int.Parse((string)args.Value), RefreshContainer);
        }
    }
}
