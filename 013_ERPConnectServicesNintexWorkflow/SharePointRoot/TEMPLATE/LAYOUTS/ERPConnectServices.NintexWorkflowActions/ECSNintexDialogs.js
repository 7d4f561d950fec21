// Script of the ERPConnect Services action dialogs. Each dialog keeps the action's settings in
// the hidden field "Settings" (JSON, kept across postbacks) and shows them in #SettingsView; the
// designer reads them with ecs.getSettings() and hands saved ones over with ecs.setSettings().
// Signature values are escaped as the actions unescape them (%COMMA%, %PERIOD%, %EQUALS%,
// %SEMICOLON%); a table's rows of one field are joined with commas.
var ecs = (function () {
    var settings = {};

    function el(id) { return document.getElementById(id); }
    function field() { return document.querySelector("input[id$='Settings']"); }

    function escapeValue(value) {
        return String(value).replace(/,/g, "%COMMA%").replace(/\./g, "%PERIOD%").replace(/=/g, "%EQUALS%").replace(/;/g, "%SEMICOLON%");
    }

    function unescapeValue(value) {
        return String(value).replace(/%COMMA%/g, ",").replace(/%PERIOD%/g, ".").replace(/%EQUALS%/g, "=").replace(/%SEMICOLON%/g, ";");
    }

    // "a=1;b;c=2" -> [{ key: "a", value: "1" }, { key: "b", value: null }, ...]
    function parseSignature(signature) {
        return (signature || "").split(";").filter(function (s) { return s !== ""; }).map(function (s) {
            var i = s.indexOf("=");
            return i < 0 ? { key: s, value: null } : { key: s.substring(0, i), value: s.substring(i + 1) };
        });
    }

    function save() {
        if (field()) field().value = JSON.stringify(settings);
        if (el("SettingsView")) el("SettingsView").textContent = JSON.stringify(settings, null, 2);
    }

    function load() {
        if (field() && field().value) settings = JSON.parse(field().value);
        var list = document.querySelector("select[id$='AppNameList']");
        if (list) {
            if (settings.ApplicationName !== undefined) list.value = settings.ApplicationName || "(Default)";
            list.onchange = function () { set("ApplicationName", list.value === "(Default)" ? "" : list.value); };
            if (settings.ApplicationName === undefined) set("ApplicationName", list.value === "(Default)" ? "" : list.value);
        }
        document.querySelectorAll("[data-setting]").forEach(function (node) {
            // A server check box carries the attribute on the span around its input.
            var input = node.matches("input,textarea,select") ? node : node.querySelector("input");
            var name = node.getAttribute("data-setting"), yes = node.getAttribute("data-yes");
            if (settings[name] !== undefined) {
                if (input.type === "checkbox") input.checked = settings[name] === (yes || "Yes");
                else input.value = settings[name];
            }
            input.onchange = function () {
                set(name, input.type === "checkbox" ? (input.checked ? (yes || "Yes") : (node.getAttribute("data-no") !== null ? node.getAttribute("data-no") : "No")) : input.value);
            };
            input.onchange();
        });
    }

    function set(name, value) {
        settings[name] = value;
        save();
    }

    // An input for a setting value, cloned from the page's reference input.
    function cloneInput(templateId, value, onchange) {
        var input = document.querySelector("[id$='" + templateId + "']").cloneNode(false);
        input.removeAttribute("id");
        input.removeAttribute("name");
        input.style.display = "";
        input.value = value || "";
        input.onchange = function () { onchange(input.value); };
        return input;
    }

    function openDialog(page, data, done) {
        window.ecsDialogData = data;
        window.ecsDialogDone = done;
        window.open(page, "_blank", "width=520,height=480");
    }

    function proxy() {
        var list = document.querySelector("select[id$='AppNameList']");
        return list && list.value !== "(Default)" ? list.value : "";
    }

    function search(mode, targetSetting) {
        window.ecsSearchResult = function (name) {
            var input = document.querySelector("[data-setting='" + targetSetting + "']");
            input.value = name;
            input.onchange();
        };
        window.open("SearchDialog.aspx?mode=" + mode + "&proxy=" + encodeURIComponent(proxy()), "_blank", "width=600,height=520");
    }

    // Shown while a postback loads the signature; the page closes it when it comes back.
    function wait() {
        var target = window.frameElement != null ? window.parent : window;
        target.waitDialog = { close: function () { if (el("Wait")) el("Wait").style.display = "none"; } };
        if (el("Wait")) el("Wait").style.display = "";
    }

    return {
        escapeValue: escapeValue, unescapeValue: unescapeValue, parseSignature: parseSignature,
        load: load, set: set, save: save, cloneInput: cloneInput, openDialog: openDialog, search: search, wait: wait,
        getSettings: function () { return settings; },
        setSettings: function (value) { settings = value; save(); load(); }
    };
})();

// Call BAPI: builds the inputs of the loaded signature and writes Signature from them.
ecs.callBAPI = function (loadedSignature) {
    var settings = ecs.getSettings(), values = {}, inputs = document.getElementById("Inputs");
    ecs.parseSignature(settings.Signature).forEach(function (e) { values[e.key] = e.value; });
    if (loadedSignature === null) return;
    var entries = ecs.parseSignature(loadedSignature).map(function (e) { return e.key; });

    function write() {
        var signature = "";
        entries.filter(function (k) { return k.indexOf("imports.") !== 0; }).forEach(function (key) {
            if (values[key] !== undefined && values[key] !== null) signature += key + "=" + values[key] + ";";
        });
        ecs.set("Signature", signature);
    }

    // Groups "exports.S.F" under "exports.S" and "tables.T.F" under "tables.T".
    var groups = {}, order = [];
    entries.forEach(function (key) {
        var parts = key.split("."), group = parts.length === 3 ? parts[0] + "." + parts[1] : key;
        if (!groups[group]) { groups[group] = []; order.push(group); }
        if (parts.length === 3) groups[group].push(parts[2]);
    });

    inputs.innerHTML = "";
    var tables = document.querySelector("select[id$='TableDropDown']"), outputs = document.querySelector("select[id$='OutputList']");
    order.forEach(function (group) {
        var fields = groups[group], kind = group.split(".")[0], row = document.createElement("div");
        row.className = "ecs-row";
        row.appendChild(document.createTextNode(group + " "));
        if (kind === "imports") {
            (fields.length ? fields.map(function (f) { return group + "." + f; }) : [group]).forEach(function (key) {
                outputs.add(new Option(key.replace("imports.", "output."), key.replace("imports.", "output.")));
            });
            return;
        }
        if (kind === "changings") (fields.length ? fields.map(function (f) { return group + "." + f; }) : [group]).forEach(function (key) { outputs.add(new Option(key, key)); });
        if (fields.length === 0) {
            row.appendChild(ecs.cloneInput("RefCloneInput", ecs.unescapeValue(values[group] || ""), function (v) { values[group] = ecs.escapeValue(v); write(); }));
        } else if (kind === "tables") {
            tables.add(new Option(group.substring(7), group.substring(7)));
            var button = document.createElement("button");
            button.type = "button";
            button.textContent = "Rows...";
            button.onclick = function () {
                var columns = fields.map(function (f) { return (values[group + "." + f] || "").split(",").map(ecs.unescapeValue); });
                var count = 0, rows = [];
                fields.forEach(function (f, j) { if (values[group + "." + f]) count = Math.max(count, columns[j].length); });
                for (var i = 0; i < count; i++) rows.push(columns.map(function (c) { return c[i] || ""; }));
                ecs.openDialog("TableDetails.aspx", { title: group, fields: fields, rows: rows }, function (result) {
                    fields.forEach(function (f, j) { values[group + "." + f] = result.length ? result.map(function (r) { return ecs.escapeValue(r[j]); }).join(",") : null; });
                    write();
                });
            };
            row.appendChild(button);
        } else {
            var details = document.createElement("button");
            details.type = "button";
            details.textContent = "Fields...";
            details.onclick = function () {
                ecs.openDialog("StructureDetails.aspx", { title: group, fields: fields, values: fields.map(function (f) { return ecs.unescapeValue(values[group + "." + f] || ""); }) }, function (result) {
                    fields.forEach(function (f, j) { values[group + "." + f] = result[j] === "" ? null : ecs.escapeValue(result[j]); });
                    write();
                });
            };
            row.appendChild(details);
        }
        inputs.appendChild(row);
    });
    var output = ecs.getSettings().OutputTable;
    if (output) tables.value = output;
    tables.onchange = function () { ecs.set("OutputTable", tables.value); };
    tables.onchange();
    write();
};

// Read Table: one check box per field of the loaded signature; Signature marks the checked ones "X".
ecs.readTable = function (loadedSignature) {
    if (loadedSignature === null) return;
    var checked = {}, fields = document.getElementById("Fields"), saved = ecs.getSettings().Signature;
    ecs.parseSignature(saved || loadedSignature).forEach(function (e) { checked[e.key] = e.value === "X"; });
    function write() {
        ecs.set("Signature", ecs.parseSignature(loadedSignature).map(function (e) { return e.key + "=" + (checked[e.key] ? "X" : "") + ";"; }).join(""));
    }
    fields.innerHTML = "";
    ecs.parseSignature(loadedSignature).forEach(function (e) {
        var label = document.createElement("label"), box = document.createElement("input");
        box.type = "checkbox";
        box.checked = checked[e.key] !== false;
        checked[e.key] = box.checked;
        box.onchange = function () { checked[e.key] = box.checked; write(); };
        label.appendChild(box);
        label.appendChild(document.createTextNode(e.key + " "));
        fields.appendChild(label);
    });
    write();
};

// Sub-dialogs of Call BAPI: the opener hands over ecsDialogData and takes the result in ecsDialogDone.
ecs.details = function (kind) {
    var data = window.opener.ecsDialogData, body = document.getElementById("Fields");
    document.getElementById("Title").textContent = data.title;
    if (kind === "table") {
        var rows = data.rows.slice();
        var render = function () {
            body.innerHTML = "";
            rows.forEach(function (row, i) {
                var line = document.createElement("div"), edit = document.createElement("button"), remove = document.createElement("button");
                line.textContent = data.fields.map(function (f, j) { return f + "=" + row[j]; }).join(", ") + " ";
                edit.type = remove.type = "button";
                edit.textContent = "Edit";
                remove.textContent = "Remove";
                edit.onclick = function () { window.ecsDialogData = { title: data.title + " row " + (i + 1), fields: data.fields, values: row }; window.ecsDialogDone = function (r) { rows[i] = r; render(); }; window.open("RowDetails.aspx", "_blank", "width=480,height=420"); };
                remove.onclick = function () { rows.splice(i, 1); render(); };
                line.appendChild(edit);
                line.appendChild(remove);
                body.appendChild(line);
            });
        };
        document.getElementById("AddRow").onclick = function () { rows.push(data.fields.map(function () { return ""; })); render(); };
        document.getElementById("Ok").onclick = function () { window.opener.ecsDialogDone(rows); window.close(); };
        render();
        return;
    }
    var inputs = data.fields.map(function (f, j) {
        var line = document.createElement("div"), input = ecs.cloneInput("refCloneInputSmall", data.values[j], function () { });
        line.appendChild(document.createTextNode(f + " "));
        line.appendChild(input);
        body.appendChild(line);
        return input;
    });
    document.getElementById("Ok").onclick = function () { window.opener.ecsDialogDone(inputs.map(function (i) { return i.value; })); window.close(); };
};

// Search dialog: hands the chosen name to the dialog that opened it.
function selectAndClose(name) {
    if (window.opener && window.opener.ecsSearchResult) window.opener.ecsSearchResult(name);
    window.close();
}
