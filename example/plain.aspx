<%@ Page Language="C#" ContentType="text/plain" %><html><!-- a page that is not HTML -->
