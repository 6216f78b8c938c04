#!/bin/sh
cd "${ApplicationFolder}"
if [ -f .appinfo/start/app_env.sh ]; then . .appinfo/start/app_env.sh; fi
exec ${ExecCommand}
