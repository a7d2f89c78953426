#!/bin/sh
# Rebuilds the eight SpriteFonts (the Renderer.fonts enum) from Debian's DejaVu fonts
# (fonts-dejavu-core, fonts-dejavu-extra) with MonoGame's content builder:
#   dotnet tool install --tool-path /tmp/mgcb dotnet-mgcb --version 3.8.3
#   MGCB=/tmp/mgcb/mgcb sh 002_MapTools/Content/fonts/build_fonts.sh
cd "$(dirname "$0")"
${MGCB:-mgcb} /platform:DesktopGL /outputDir:. /intermediateDir:/tmp/fonts_obj \
    /importer:FontDescriptionImporter /processor:FontDescriptionProcessor \
    /build:courier.spritefont /build:kootenay.spritefont /build:smallCourier.spritefont \
    /build:font5.spritefont /build:Masterpiece.spritefont /build:MONO.spritefont \
    /build:Font1.spritefont /build:Script.spritefont
