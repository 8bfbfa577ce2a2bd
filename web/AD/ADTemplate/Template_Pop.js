// Ad zone template Pop: the Show of a zone script, which follows ADCommon.js.
// Shows the zone in a pop-up window.
ZoneAD.prototype.Show = function () {
    var o = this.Pick();
    if (!o) return;
    var w = window.open("", "ZoneAD_Pop_" + this.ZoneID, "width=" + (o.ImgWidth || 400) + ",height=" + (o.ImgHeight || 300));
    if (w) { w.document.write("<html><body style='margin:0'>" + AD_Html(o) + "</body></html>"); w.document.close(); }
};
