<%@ Control Language="C#" %><p class="contact">Contact: info@example.org</p>
