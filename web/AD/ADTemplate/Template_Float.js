// Ad zone template Float: the Show of a zone script, which follows ADCommon.js.
// Shows the zone floating over the page, moving back and forth.
ZoneAD.prototype.Show = function () {
    var o = this.Pick();
    if (!o) return;
    var id = "ZoneAD_Float_" + this.ZoneID, x = this.Left, y = this.Top, dx = 1, dy = 1;
    document.write("<div id='" + id + "' style='position:fixed;left:" + x + "px;top:" + y + "px;z-index:100'>" + AD_Html(o) + "</div>");
    setInterval(function () {
        var d = document.getElementById(id);
        if (!d) return;
        if (x < 0 || x + d.offsetWidth > window.innerWidth) dx = -dx;
        if (y < 0 || y + d.offsetHeight > window.innerHeight) dy = -dy;
        x += dx; y += dy; d.style.left = x + "px"; d.style.top = y + "px";
    }, 30);
};
