<%@ WebHandler Language="C#" Class="Ixlelin.UserPanel.UID02801CHandler" %>
