<?xml version="1.0" encoding="utf-8"?>
<!-- Writes the menu as nested lists of links; the current page and its ancestors are selected. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:param name="Lang" />
  <xsl:template match="/MenuItems">
    <ul class="navigation" lang="{$Lang}" data-current-key="{@CurrentKey}" data-current-level="{@CurrentLevel}">
      <xsl:apply-templates select="MenuItem" />
    </ul>
  </xsl:template>
  <xsl:template match="MenuItems">
    <ul data-level="{@Level}" data-parent-key="{@ParentKey}">
      <xsl:apply-templates select="MenuItem" />
    </ul>
  </xsl:template>
  <xsl:template match="MenuItem">
    <li data-key="{@Key}" data-parent-key="{@ParentKey}" data-level="{@Level}">
      <xsl:if test="@Selected = 'True'">
        <xsl:attribute name="class">selected<xsl:if test="translate(@Key, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = translate(/MenuItems/@CurrentKey, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')"> current</xsl:if></xsl:attribute>
      </xsl:if>
      <a href="{@Url}" title="{@ToolTip}">
        <xsl:if test="@Target != ''">
          <xsl:attribute name="target"><xsl:value-of select="@Target" /></xsl:attribute>
        </xsl:if>
        <xsl:if test="@ImageUrl != ''">
          <img src="{@ImageUrl}" alt="" />
        </xsl:if>
        <xsl:value-of select="@Title" />
      </a>
      <xsl:apply-templates select="MenuItems" />
    </li>
  </xsl:template>
</xsl:stylesheet>
