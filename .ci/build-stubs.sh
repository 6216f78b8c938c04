#!/usr/bin/env bash
# Builds the native CAN stand-ins with gcc into stubs/CcpController/bin/native: the stand-in
# controller (libccpcontroller.so), the ECOM driver (libecommlib.dll.so, found by
# DllImport("ecommlib.dll")) and an RP1210 driver (librp1210stub.so); both drivers share the one
# controller through libccpcontroller.so beside them ($ORIGIN). Then the script compiler's stand-in
# over Debian's AngelScript (stubs/AngelScriptCompiler/bin/ASCompiler.exe, copied beside the programs
# and tests by the object model's project).
set -euo pipefail
cd "$(dirname "$0")/../stubs"
out=CcpController/bin/native
mkdir -p "$out"
gcc -shared -fPIC -O2 -Wl,-soname,libccpcontroller.so -o "$out/libccpcontroller.so" CcpController/ccp_controller.c -lpthread
for lib in "ECOM/ecommlib.c libecommlib.dll.so" "RP1210/rp1210.c librp1210stub.so"; do
    set -- $lib
    gcc -shared -fPIC -O2 -ICcpController -o "$out/$2" "$1" -L"$out" -lccpcontroller -Wl,-rpath,'$ORIGIN'
done
{ [ -e /usr/include/angelscript.h ] && command -v g++ >/dev/null; } || { apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq angelscript-dev g++ >/dev/null; }
mkdir -p AngelScriptCompiler/bin
g++ -O2 -o AngelScriptCompiler/bin/ASCompiler.exe AngelScriptCompiler/ascompiler.cpp -langelscript-addon -langelscript -lpthread
