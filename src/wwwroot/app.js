// Notices, screen size and card-view helpers that the pages call through JS interop.
function showNotice(text, kind) {
    var notice = document.getElementById("notice");
    if (!notice) {
        return;
    }
    notice.textContent = text;
    notice.className = "notice notice-" + kind + " notice-show";
    clearTimeout(showNotice.timer);
    showNotice.timer = setTimeout(function () { notice.className = "notice"; }, 4000);
}

function isMetaDuelist() {
    return location.hostname.indexOf("meta-duelist") >= 0;
}

function notice(english, vietnamese, kind) {
    return function () { showNotice(isMetaDuelist() ? english : vietnamese, kind); };
}

window.UserAddDeck = notice("Your deck has been saved.", "Deck của bạn đã được lưu.", "success");
window.UserDeckMissing = notice("The deck does not have the required number of main deck cards.", "Deck chưa đủ số lá bài main deck yêu cầu.", "warning");
window.SomethingWentWrong = notice("Something went wrong, please try again.", "Có lỗi xảy ra, hãy thử lại.", "error");
window.AddingSuccess = notice("You have registered for the tournament.", "Bạn đã đăng kí giải thành công.", "success");
window.UserUpdateInformationError = notice("Registration failed, please try again.", "Đăng kí không thành công, hãy thử lại.", "error");

window.GetScreenWidth = function () {
    return window.innerWidth;
};

// Keeps the page scrolled to the deck editor's anchor when a page opens at #workSection.
window.activateScrollNav = function () {
    if (location.hash) {
        var target = document.querySelector(location.hash);
        if (target) {
            target.scrollIntoView();
        }
    }
};

window.OpenDeckEditor = function () {
    var editor = document.getElementById("deck-editor");
    if (editor) {
        editor.style.display = "block";
    }
};

// Enlarges the clicked card of the deck zones; a second click shrinks it again.
window.OpenModalCard = function (cardId) {
    document.querySelectorAll(".image-container[id='" + cardId + "']").forEach(function (card) {
        card.classList.toggle("image-container-enlarged");
    });
};

// Draws count cards at random from the deck list inside box and shows them in its hand row.
window.DrawHand = function (box, count) {
    var cards = Array.prototype.slice.call(box.querySelectorAll(".deck img"));
    var hand = box.querySelector(".hand");
    hand.innerHTML = "";
    for (var i = 0; i < count && cards.length > 0; i++) {
        var card = cards.splice(Math.floor(Math.random() * cards.length), 1)[0];
        hand.appendChild(card.cloneNode(true));
    }
};
