<?xml version="1.0" encoding="utf-8"?>
<!-- Writes the variation labels as a list of language links; the current label is marked. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/Variations">
    <ul class="languages">
      <xsl:for-each select="Variation">
        <li lang="{@Title}">
          <xsl:if test="@IsCurrent = 'True'">
            <xsl:attribute name="class">current</xsl:attribute>
          </xsl:if>
          <xsl:choose>
            <xsl:when test="@Url">
              <a href="{@Url}"><xsl:value-of select="@DisplayName" /></a>
            </xsl:when>
            <xsl:otherwise>
              <xsl:value-of select="@DisplayName" />
            </xsl:otherwise>
          </xsl:choose>
        </li>
      </xsl:for-each>
    </ul>
  </xsl:template>
</xsl:stylesheet>
