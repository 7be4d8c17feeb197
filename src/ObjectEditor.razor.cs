/*
 * Holds the code-behind state of an object editor. OnSubmit runs the class info's Submit delegate
 * and treats any returned string as a validation error, filling and showing the warning fields.
 * Refresh re-renders this component, while RefreshContainer is supplied by the parent.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Web;
using UISupportGeneric;
using UISupportGeneric.Resources;
using UISupportGeneric.UI;

namespace UISupportBlazor
{
    public partial class ObjectEditor : ComponentBase
    {
        private string TitleWarning = null;
        private string DescriptionWarning = null;

        /// <summary>
        /// Starts true, so no warning shows until a submit returns an error.
        /// </summary>
        private bool HiddenWarning = true;

        private void OnSubmit(MouseEventArgs e)
        {
            // A missing Info or Submit yields null here, which hides the warning just like a
            // successful submit.
            var result = Info?.Submit?.Invoke();

            if (result is not null)
            {
                TitleWarning = Dictionary.ValidationError;
                DescriptionWarning = result;
                HiddenWarning = false;
            }
            else
                HiddenWarning = true;
        }

        [Inject] private NavigationManager NavigationManager { get; set; } = null!;

        void Refresh()
        {
            // InvokeAsync runs StateHasChanged on the component's dispatcher, so Refresh can be
            // called from outside it.
            InvokeAsync(StateHasChanged);
        }

        [Parameter] public InterfaceType InterfaceType { get; set; } = InterfaceType.AllowEdit;

        /// <summary>
        /// An action specifying what to do in case of a change to the method (typically, to refresh the owning container)
        /// </summary>
        [Parameter, EditorRequired]
        public Action RefreshContainer { get; set; } = null!;

        [Parameter] public ClassInfo? Info { get; set; }
        
        [Parameter] public object? ObjectToEdit { get; set; }

        [Parameter] public ClassInfo.SaveAction? SaveAction { get; set; }

        [Parameter] public int Level { get; set; }
    }
}
