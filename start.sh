#!/usr/bin/env bash
# Builds if needed, starts MariaDB (loading the schemas on first start), fastcgi-mono-server4 and
# nginx on 127.0.0.1, and prints the addresses. "bash start.sh stop" stops them.
set -euo pipefail
cd "$(dirname "$0")"
top=$(pwd)
. ./settings.env
run="$top/.run"
data="$run/mariadb"
study_root="$top/002_Peldadex/src/ClinicalStudy/Base/Web"
dynaform_root="$top/stubs/DynaFormHost"
mkdir -p "$run"

stop() {
    for name in nginx fcgi-study fcgi-dynaform mariadb; do
        if [ -f "$run/$name.pid" ]; then kill "$(cat "$run/$name.pid")" 2>/dev/null || true; rm -f "$run/$name.pid"; fi
    done
}
if [ "${1:-}" = stop ]; then stop; exit 0; fi
stop

dotnet build Peldadex.sln -nologo -v q
mkdir -p "$dynaform_root/bin"
cp 005_PeldadexUIFormManager/bin/Debug/net48/*.dll "$dynaform_root/bin/"

sql() { mariadb --no-defaults -uroot --socket="$data/sock" "$@"; }
fresh=
if [ ! -d "$data/mysql" ]; then
    mkdir -p "$data"
    mariadb-install-db --no-defaults --user=root --datadir="$data" --auth-root-authentication-method=normal > "$run/mariadb-install.log"
    fresh=1
fi
mariadbd --no-defaults --user=root --datadir="$data" --socket="$data/sock" --pid-file="$data/pid" \
    --port="$DB_PORT" --bind-address=127.0.0.1 --skip-log-bin > "$run/mariadb.log" 2>&1 &
echo $! > "$run/mariadb.pid"
for _ in $(seq 60); do sql -e 'select 1' > /dev/null 2>&1 && break; sleep 0.5; done
if [ -n "$fresh" ]; then
    sql -e "CREATE DATABASE clinicalstudy CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
            CREATE DATABASE dynaform CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
            CREATE USER 'peldadex'@'127.0.0.1' IDENTIFIED BY 'peldadex';
            CREATE USER 'peldadex'@'localhost' IDENTIFIED BY 'peldadex';
            GRANT ALL ON *.* TO 'peldadex'@'127.0.0.1'; GRANT ALL ON *.* TO 'peldadex'@'localhost';"
    for f in 001_PeldadexClinicalStudyBaseDataDBM/sql/*.sql; do sql clinicalstudy < "$f"; done
    sql dynaform < 004_PeldadexDB/sql/dynaform.sql
fi

# serve NAME ROOT PORT: a fastcgi-mono-server4 for the web root, on 127.0.0.1:PORT.
serve() {
    (cd "$2" && exec fastcgi-mono-server4 /socket=tcp:127.0.0.1:"$3" /applications=/:"$2" > "$run/fcgi-$1.log" 2>&1) &
    echo $! > "$run/fcgi-$1.pid"
}
serve study "$study_root" "$STUDY_FCGI_PORT"
serve dynaform "$dynaform_root" "$DYNAFORM_FCGI_PORT"
sed -e "s|@RUN@|$run|g; s|@STUDY_ROOT@|$study_root|g; s|@STUDY_PORT@|$STUDY_PORT|g; s|@STUDY_FCGI_PORT@|$STUDY_FCGI_PORT|g; s|@DYNAFORM_ROOT@|$dynaform_root|g; s|@DYNAFORM_PORT@|$DYNAFORM_PORT|g; s|@DYNAFORM_FCGI_PORT@|$DYNAFORM_FCGI_PORT|g" \
    nginx.conf > "$run/nginx.conf"
nginx -c "$run/nginx.conf" > "$run/nginx.log" 2>&1 &
echo $! > "$run/nginx.pid"

for _ in $(seq 120); do curl -sf -o /dev/null "http://127.0.0.1:$DYNAFORM_PORT/Default.aspx" && break; sleep 1; done
for _ in $(seq 120); do curl -sf -o /dev/null "http://127.0.0.1:$STUDY_PORT/Account/LogOn" && break; sleep 1; done
echo "Study application: http://127.0.0.1:$STUDY_PORT/ (log on as admin, password Admin#2026)"
echo "Dynamic-form example page: http://127.0.0.1:$DYNAFORM_PORT/Default.aspx"
