#!/usr/bin/env bash
# Starts SoluzioniSync with its stand-ins (see README): builds it, creates the Access stand-in's database from
# stubs/Access/Soluzioni.sql when there is none, starts the WooCommerce shop stand-in on 127.0.0.1:8085, runs the
# program (under xvfb-run when there is no X display) and stops the shop when the program closes.
set -e
cd "$(dirname "$0")/.."
dotnet build SoluzioniSync.slnx -nologo -v q
app=SoluzioniSync/bin/Debug/net48
[ -f $app/Soluzioni.db ] || sqlite3 $app/Soluzioni.db < stubs/Access/Soluzioni.sql
mono stubs/WooCommerceShop/bin/Debug/net48/WooCommerceShop.exe http://127.0.0.1:8085/wp-json/wc/v3/ stubs/WooCommerceShop/shop.json &
trap "kill $!" EXIT
cd $app
if [ -n "$DISPLAY" ]; then mono SoluzioniSync.exe; else xvfb-run -a mono SoluzioniSync.exe; fi
