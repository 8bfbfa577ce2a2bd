// Ad zone template Code: the Show of a zone script, which follows ADCommon.js.
// Shows the zone as code (every ad, one after the other).
ZoneAD.prototype.Show = function () {
    for (var i = 0; i < this.ADs.length; i++) document.write(AD_Html(this.ADs[i]));
};
