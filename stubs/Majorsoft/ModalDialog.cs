// Stand-in for Majorsoft.Blazor.Components.Modal.ModalDialog (the package is not served here):
// shows Header and Content over an overlay while open. The animation and drag parameters are accepted only.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Majorsoft.Blazor.Components.Modal
{
    public class ModalDialog : ComponentBase
    {
        private bool _isOpen;
        private bool _focusPending;
        private ElementReference _element;

        [Parameter] public RenderFragment Header { get; set; }
        [Parameter] public RenderFragment Content { get; set; }
        [Parameter] public RenderFragment Animation { get; set; }
        [Parameter] public double OverlayOpacity { get; set; } = 0.5;
        [Parameter] public string OverlayBackgroundColor { get; set; } = "#000";
        [Parameter] public double Width { get; set; }
        [Parameter] public string Size { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public bool CloseOnOverlayClick { get; set; }
        [Parameter] public bool CloseOnEscapeKey { get; set; }
        [Parameter] public bool ShowCloseButton { get; set; }
        [Parameter] public bool Focus { get; set; }
        [Parameter] public bool Centered { get; set; }
        [Parameter] public bool Animate { get; set; }
        [Parameter] public bool Draggable { get; set; }
        [Parameter] public int AnimationDuration { get; set; }

        public Task Open()
        {
            _isOpen = true;
            _focusPending = Focus;
            return InvokeAsync(StateHasChanged);
        }

        public Task Close()
        {
            _isOpen = false;
            return InvokeAsync(StateHasChanged);
        }

        private double DialogWidth => Width > 0 ? Width : Size == "Large" ? 1000 : Size == "Small" ? 400 : 700;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!_isOpen)
            {
                return;
            }
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "modal-dialog-overlay");
            builder.AddAttribute(2, "style", string.Format(CultureInfo.InvariantCulture,
                "position:fixed;inset:0;z-index:1040;background-color:{0};opacity:{1}", OverlayBackgroundColor, OverlayOpacity));
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CloseOnOverlayClick ? Close() : Task.CompletedTask));
            builder.CloseElement();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", ("modal-dialog-window " + CssClass).Trim());
            builder.AddAttribute(6, "role", "dialog");
            builder.AddAttribute(7, "tabindex", "-1");
            builder.AddAttribute(8, "style", string.Format(CultureInfo.InvariantCulture,
                "position:fixed;z-index:1050;left:50%;top:{0};transform:translate(-50%,{1});width:{2}px;max-width:95vw;max-height:95vh;overflow:auto;background:#fff;color:#111;border-radius:6px;padding:1rem",
                Centered ? "50%" : "2rem", Centered ? "-50%" : "0", DialogWidth));
            builder.AddAttribute(9, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => CloseOnEscapeKey && e.Key == "Escape" ? Close() : Task.CompletedTask));
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "modal-dialog-header d-flex justify-content-between");
            builder.AddContent(12, Header);
            if (ShowCloseButton)
            {
                builder.OpenElement(13, "button");
                builder.AddAttribute(14, "type", "button");
                builder.AddAttribute(15, "class", "btn-close");
                builder.AddAttribute(16, "aria-label", "Close");
                builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.AddContent(18, "×");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "modal-dialog-content");
            builder.AddContent(21, Content);
            builder.CloseElement();
            builder.AddElementReferenceCapture(22, value => _element = value);
            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (_isOpen && _focusPending)
            {
                _focusPending = false;
                await _element.FocusAsync();
            }
        }
    }
}
