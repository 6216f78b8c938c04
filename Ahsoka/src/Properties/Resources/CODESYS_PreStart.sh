#!/bin/sh
# Started before the CODESYS runtime: waits for the UI helper's display socket.
for i in 1 2 3 4 5 6 7 8 9 10; do
  [ -S /run/user/0/wayland-0 ] && break
  sleep 1
done
