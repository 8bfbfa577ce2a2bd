// The label palettes of the template and label editors. Pressing a square (onmousedown="dit(kind)")
// picks its tag: labelTags[kind] is the tag's pattern, "@@" standing for the square's value. Clicking
// the square (cit) or letting go over the editor (dragend) puts the tag at the editor's cursor.
// A page sets labelTags and labelEditor (the id of its text box).
var pickedTag = null;
function dit(kind) {
    var ev = window.event, el = ev && (ev.target || ev.srcElement);
    if (!el || !el.getAttribute("value")) return;
    var pattern = (window.labelTags && window.labelTags[kind]) || "@@";
    pickedTag = pattern.split("@@").join(el.getAttribute("value"));
}
function cit() { insertTag(); }
function dragend() { insertTag(); }
function movePoint() { }
function insertTag() {
    var box = document.getElementById(window.labelEditor);
    if (pickedTag == null || !box) return;
    var at = box.selectionStart == null ? box.value.length : box.selectionStart;
    box.value = box.value.substring(0, at) + pickedTag + box.value.substring(box.selectionEnd == null ? at : box.selectionEnd);
    box.focus();
    pickedTag = null;
}
// A preview parameter typed in (an input named like the parameter) goes into the label tag in the
// box labelTagBox: {HL.Label ID="n" name="value" }.
function SetParam(input) {
    var box = document.getElementById(window.labelTagBox);
    if (!box) return true;
    var tag = box.value.replace(new RegExp("\\s" + input.name + "=\"[^\"]*\""), "");
    box.value = tag.replace(/\s*\}\s*$/, " " + input.name + "=\"" + input.value.replace(/"/g, "") + "\" }");
    return true;
}
