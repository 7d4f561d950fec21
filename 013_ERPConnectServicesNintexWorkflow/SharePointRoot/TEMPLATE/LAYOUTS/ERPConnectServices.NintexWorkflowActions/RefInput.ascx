<%@ Control Language="C#" %>
<%-- The input that the sub-dialogs clone for each field. --%>
<input type="text" id="refCloneInputSmall" class="ecs-input" style="display:none" />
