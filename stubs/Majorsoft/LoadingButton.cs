// Stand-in for Majorsoft.Blazor.Components.Loading.LoadingButton (the package is not served here):
// a button that shows LoadingContent, and is disabled, while its OnClicked handler runs.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Majorsoft.Blazor.Components.Loading
{
    public enum ButtonTypes
    {
        Button,
        Async
    }

    public class LoadingButton : ComponentBase
    {
        private bool _isLoading;

        [Parameter] public ButtonTypes Type { get; set; }
        [Parameter] public EventCallback OnClicked { get; set; }
        [Parameter] public RenderFragment Content { get; set; }
        [Parameter] public RenderFragment LoadingContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        private async Task Click()
        {
            _isLoading = true;
            try
            {
                await OnClicked.InvokeAsync();
            }
            finally
            {
                _isLoading = false;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddMultipleAttributes(1, AdditionalAttributes);
            builder.AddAttribute(2, "type", "button");
            builder.AddAttribute(3, "disabled", _isLoading);
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            builder.AddContent(5, _isLoading ? LoadingContent : Content);
            builder.CloseElement();
        }
    }
}
