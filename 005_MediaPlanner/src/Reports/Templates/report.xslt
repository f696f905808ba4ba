<?xml version="1.0" encoding="utf-8"?>
<!-- The plainest report: title and captions from the report's XML template (ehead), the header
     values, then one table per report-data element, one row per element that holds values (an
     element with a child of no children of its own), at whatever depth it stands below wrappers
     such as year and month; its children are the row's cells. The tractt:field
     elements (inserted for each report type) name the header values asked for; those of the
     template's options are not printed. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:tractt="urn:www.tract.ru:solrovan2:report-template" exclude-result-prefixes="tractt">
  <!--fields-->
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:variable name="ehead" select="(//*[local-name()='ehead']/*)[1]"/>
  <xsl:template match="/">
    <html>
      <head><title><xsl:value-of select="$ehead/@title"/></title></head>
      <body>
        <h2><xsl:value-of select="$ehead/@title"/></h2>
        <table>
          <xsl:for-each select="//*[local-name()='header']/*[string(.)!=''][not(local-name()=$ehead/*[local-name()='option']/@name)]">
            <tr><td><b><xsl:call-template name="caption"/></b></td><td><xsl:value-of select="."/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//*[local-name()='report-data'][*]">
          <table border="1" cellspacing="0" cellpadding="3">
            <tr><xsl:for-each select="(.//*[*[not(*)]])[1]/*"><th><xsl:call-template name="caption"/></th></xsl:for-each></tr>
            <xsl:apply-templates select="*" mode="row"/>
          </table>
          <br/>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
  <xsl:template match="*" mode="row">
    <xsl:choose>
      <xsl:when test="*[not(*)]"><tr><xsl:for-each select="*"><td><xsl:value-of select="."/></td></xsl:for-each></tr></xsl:when>
      <xsl:otherwise><xsl:apply-templates select="*" mode="row"/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
  <xsl:template name="caption">
    <xsl:variable name="name" select="local-name()"/>
    <xsl:variable name="title" select="$ehead/*[@name=$name]/@title"/>
    <xsl:choose>
      <xsl:when test="$title"><xsl:value-of select="$title"/></xsl:when>
      <xsl:otherwise><xsl:value-of select="$name"/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
