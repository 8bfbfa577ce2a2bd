// Ad zone template Move: the Show of a zone script, which follows ADCommon.js.
// Shows the zone beside the page, following it when scrolled.
ZoneAD.prototype.Show = function () {
    var o = this.Pick();
    if (o) document.write("<div style='position:fixed;right:10px;top:" + this.Top + "px;z-index:100'>" + AD_Html(o) + "</div>");
};
