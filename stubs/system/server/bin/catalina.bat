#!/bin/sh
# Stand-in for the bundle's Tomcat (catalina.bat): hands on to Debian's Tomcat 10. The
# launcher's CATALINA_HOME, with slashes, is the CATALINA_BASE; the machine's Java serves, as
# there is no jre folder here.
CATALINA_BASE=$(printf '%s' "$CATALINA_HOME" | tr '\\' /)
CATALINA_HOME=/usr/share/tomcat10
export CATALINA_BASE CATALINA_HOME
unset JRE_HOME
mkdir -p "$CATALINA_BASE/temp"
exec "$CATALINA_HOME/bin/catalina.sh" "$@"
