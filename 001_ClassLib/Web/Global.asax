<%@ Application Inherits="QuasaVan.Global" %>
