<%@ Application Inherits="SQLInjection.Global" %>
