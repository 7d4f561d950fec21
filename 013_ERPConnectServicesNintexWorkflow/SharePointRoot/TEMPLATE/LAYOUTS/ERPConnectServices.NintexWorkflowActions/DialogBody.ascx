<%@ Control Language="C#" %>
<%-- Body of the Call BAPI sub-dialogs: the fields, filled by the script, and OK. --%>
<h3 id="Title"></h3>
<div id="Fields"></div>
<p><button type="button" id="Ok">OK</button> <button type="button" onclick="window.close()">Cancel</button></p>
