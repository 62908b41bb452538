<%@ Control Language="C#" %><p class="teaser">Teaser: read our news.</p>
