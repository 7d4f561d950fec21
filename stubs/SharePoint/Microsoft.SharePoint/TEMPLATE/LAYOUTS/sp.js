// Stand-in for SharePoint's modal dialog script (SP.UI.ModalDialog): a dialog is a page in a frame
// over the current page; the page closes it with window.frameElement.commitPopup() (OK) or
// cancelPopUp() (Cancel), and the opener's callback gets SP.UI.DialogResult.OK or .cancel.
var SP = SP || {};
SP.UI = SP.UI || {};
SP.UI.DialogResult = { cancel: 0, OK: 1 };
SP.UI.ModalDialog = {
    showModalDialog: function (options) {
        var cover = document.createElement('div');
        cover.style.cssText = 'position:fixed;left:0;top:0;right:0;bottom:0;background:rgba(0,0,0,0.4)';
        var frame = document.createElement('iframe');
        frame.src = options.url;
        frame.style.cssText = 'position:absolute;left:10%;top:5%;width:80%;height:90%;background:#fff;border:1px solid #888';
        function close(result) {
            document.body.removeChild(cover);
            if (options.dialogReturnValueCallback)
                options.dialogReturnValueCallback(result);
        }
        frame.commitPopup = function () { close(SP.UI.DialogResult.OK); };
        frame.cancelPopUp = function () { close(SP.UI.DialogResult.cancel); };
        cover.appendChild(frame);
        document.body.appendChild(cover);
    }
};
