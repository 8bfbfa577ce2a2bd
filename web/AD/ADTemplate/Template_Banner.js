// Ad zone template Banner: the Show of a zone script, which follows ADCommon.js.
// Shows the zone in the page where the zone script is included.
ZoneAD.prototype.Show = function () {
    var o = this.Pick();
    if (o) document.write("<div class='ad_banner'>" + AD_Html(o) + "</div>");
};
