#!/usr/bin/env bash
# Run once on a new machine before the build: the Debian packages the game, its content build and its
# headless runs need, and the ffprobe/ffmpeg that the content builder looks for to build the music.
set -e
apt-get update
DEBIAN_FRONTEND=noninteractive apt-get install -y xvfb xauth libgl1-mesa-dri libsdl2-2.0-0 libopenal-dev \
    ffmpeg libfreeimage-dev libfreetype-dev fontconfig fonts-dejavu-core
dotnet restore "$(dirname "$0")/src"
tools=~/.nuget/packages/monogame.content.builder.task/3.8.3/build/dotnet-tools
[ -x "$tools/mgcb" ] || dotnet tool install dotnet-mgcb --version 3.8.3 --tool-path "$tools"
linux=$tools/.store/dotnet-mgcb/3.8.3/dotnet-mgcb/3.8.3/tools/net8.0/any/linux
mkdir -p "$linux"
ln -sf "$(command -v ffprobe)" "$linux/mgcb-ffprobe"
ln -sf "$(command -v ffmpeg)" "$linux/mgcb-ffmpeg"
