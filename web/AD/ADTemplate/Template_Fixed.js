// Ad zone template Fixed: the Show of a zone script, which follows ADCommon.js.
// Shows the zone at a fixed place on the page.
ZoneAD.prototype.Show = function () {
    var o = this.Pick();
    if (o) document.write("<div style='position:absolute;left:" + this.Left + "px;top:" + this.Top + "px;z-index:100'>" + AD_Html(o) + "</div>");
};
