// Ad zone scripts: the code every zone shares. A zone script is this code, then one of the
// ADTemplate/Template_*.js (the zone's Show), then "var ZoneAD_<id> = new ZoneAD(<id>);", the ads'
// blocks (ZoneAD_<id>.AddAD(objAD)) and a last line "ZoneAD_<id>.Show();".
function ObjectAD() {
    this.ADID = 0; this.ADType = 1; this.ADName = ""; this.ImgUrl = ""; this.ImgWidth = 0; this.ImgHeight = 0;
    this.FlashWmode = 0; this.ADIntro = ""; this.LinkUrl = ""; this.LinkTarget = 1; this.LinkAlt = "";
    this.Priority = 1; this.CountView = 0; this.CountClick = 0; this.EndTime = ""; this.InstallDir = "/"; this.ADDIR = "AD";
}
// The ad's HTML by type: 1 picture, 2 Flash, 3 text link, 4 code, 5 page; clicks go through ADCount.aspx when counted.
function AD_Html(o) {
    var count = o.InstallDir + "IMS/ad/ADCount.aspx?ADID=" + o.ADID;
    var url = o.CountClick == 1 ? count + "&Action=Click" : o.LinkUrl;
    var target = o.LinkTarget == 0 ? "_self" : "_blank";
    var size = (o.ImgWidth > 0 ? " width='" + o.ImgWidth + "'" : "") + (o.ImgHeight > 0 ? " height='" + o.ImgHeight + "'" : "");
    var h = "";
    switch (o.ADType) {
        case 1: h = "<img id='AD_" + o.ADID + "' src='" + o.ImgUrl + "'" + size + " border='0' alt='" + o.LinkAlt + "'>";
            if (o.LinkUrl != "") h = "<a href='" + url + "' target='" + target + "' title='" + o.LinkAlt + "'>" + h + "</a>";
            break;
        case 2: h = "<embed id='AD_" + o.ADID + "' src='" + o.ImgUrl + "'" + size + (o.FlashWmode == 1 ? " wmode='transparent'" : "")
            + " quality='autohigh' type='application/x-shockwave-flash'></embed>"; break;
        case 3: h = "<a href='" + url + "' target='" + target + "' title='" + o.LinkAlt + "'>" + o.ADIntro + "</a>"; break;
        case 4: h = o.ADIntro; break;
        case 5: h = "<iframe id='AD_" + o.ADID + "' src='" + o.ADIntro + "'" + size + " frameborder='0' scrolling='no'></iframe>"; break;
    }
    if (o.CountView == 1) h += "<img src='" + count + "&Action=View' width='0' height='0' style='display:none' alt=''>";
    return h;
}
function ZoneAD(id) { this.ZoneID = id; this.ADs = []; this.Left = 100; this.Top = 100; }
// Ads past their end date are left out.
ZoneAD.prototype.AddAD = function (o) {
    if (o.EndTime != "" && new Date(o.EndTime.replace(/-/g, "/")) < new Date(new Date().toDateString())) return;
    this.ADs.push(o);
};
// One ad, chosen at random in proportion to its Priority.
ZoneAD.prototype.Pick = function () {
    var total = 0, i;
    for (i = 0; i < this.ADs.length; i++) total += Math.max(1, this.ADs[i].Priority);
    var r = Math.random() * total;
    for (i = 0; i < this.ADs.length; i++) { r -= Math.max(1, this.ADs[i].Priority); if (r < 0) return this.ADs[i]; }
    return null;
};
