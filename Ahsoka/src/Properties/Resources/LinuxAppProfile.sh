export XDG_RUNTIME_DIR=/run/user/0
export DOTNET_ROOT=/usr/share/dotnet
