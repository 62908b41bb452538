#!/usr/bin/env bash
# ./run.sh        builds the project, lays out the example site in out/site and runs it under
#                 Apache with mod_mono in the foreground on 127.0.0.1:$PORT (default 8080).
# ./run.sh test   does the same with Apache in the background, then runs the tests against it.
set -euo pipefail
cd "$(dirname "$0")"
top=$PWD
port=${PORT:-8080}
out=$top/out
site=$out/site

rm -rf "$out"
mkdir -p "$site/bin" "$site/_controltemplates" "$site/_xml" "$out/run"
for project in CydaVik.IXTEREN.Controls CydaVik.IXTEREN.UserControlZone stubs/Selnonia.MembershipExtensions; do
    dotnet build -nologo -v q -c Release -o "$site/bin" "$project"
done
cp -r example/. "$site/"
cp -r CydaVik.IXTEREN.Controls/xsltDocs "$site/"
cp CydaVik.IXTEREN.*/TEMPLATE/CONTROLTEMPLATES/*.ascx "$site/_controltemplates/"
cp CydaVik.IXTEREN.*/TEMPLATE/XML/*.xml "$site/_xml/"
chown -R www-data "$out/run"

cat > "$out/apache.conf" <<CONF
ServerRoot /etc/apache2
ServerName 127.0.0.1
Listen 127.0.0.1:$port
PidFile $out/run/apache.pid
Mutex file:$out/run
ErrorLog $out/error.log
User www-data
Group www-data
LoadModule mpm_prefork_module /usr/lib/apache2/modules/mod_mpm_prefork.so
LoadModule authz_core_module /usr/lib/apache2/modules/mod_authz_core.so
LoadModule dir_module /usr/lib/apache2/modules/mod_dir.so
LoadModule mime_module /usr/lib/apache2/modules/mod_mime.so
LoadModule mono_module /usr/lib/apache2/modules/mod_mono.so
TypesConfig /etc/mime.types
DocumentRoot $site
DirectoryIndex default.aspx
<Directory $site>
    Require all granted
</Directory>
MonoServerPath default /usr/bin/mod-mono-server4
MonoUnixSocket default $out/run/mod_mono
MonoSetEnv default MONO_IOMAP=all
MonoApplications default "/:$site"
AddHandler mono .aspx .ascx .asax .ashx .axd .config .cs .master
CONF

if [ "${1:-}" != test ]; then
    echo "Serving http://127.0.0.1:$port/"
    exec /usr/sbin/apache2 -f "$out/apache.conf" -DFOREGROUND
fi

/usr/sbin/apache2 -f "$out/apache.conf"
trap '/usr/sbin/apache2 -f "$out/apache.conf" -k stop' EXIT
for i in $(seq 1 60); do curl -s -o /dev/null "http://127.0.0.1:$port/plain.aspx" && break; sleep 1; done
SITE_URL=http://127.0.0.1:$port dotnet test tests
