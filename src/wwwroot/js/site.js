// Steps the Create form through its sections: the submit button calls changeForm(true).
// It shows the next section instead of sending the form; on the last section, or where the
// shown section holds an invalid field, it lets the click through, so the browser sends the
// form or shows its own message at that field.
function changeForm(forward) {
    var shown = document.querySelector('#model_sections > section.shown');
    var next = forward ? shown.nextElementSibling : shown.previousElementSibling;
    if (!next || shown.querySelector(':invalid')) {
        return;
    }
    event.preventDefault();
    shown.classList.remove('shown');
    next.classList.add('shown');
}
