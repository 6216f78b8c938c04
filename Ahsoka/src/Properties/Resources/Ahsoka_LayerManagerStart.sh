#!/bin/sh
export XDG_RUNTIME_DIR=/run/user/0
exec /usr/local/Ahsoka/factory/weston/Ahsoka.LayerManager
