#!/usr/bin/env python3
# Writes the placeholder audio: plain tones standing in for the game's sounds and music.
# Rebuild (needs python3 and sox): python3 002_MapTools/Content/make_audio.py
#  - sfx/*.xnb: MonoGame SoundEffect content (16-bit mono PCM), one short decaying tone each.
#  - music/incompetech/*.ogg and Narration/*.ogg (sox), each with the Song .xnb MonoGame's
#    SongReader loads: the .ogg's name and its duration in ms.
import math, os, struct, subprocess

ROOT = os.path.dirname(os.path.abspath(__file__))
RATE = 22050

# name: (frequency Hz, seconds)
SFX = {
    "block": (330, 0.15), "bubblegun": (880, 0.2), "buttgun": (165, 0.25), "cannon": (110, 0.4),
    "click2": (1320, 0.05), "click3": (1760, 0.05), "death": (147, 0.8), "explode": (73, 0.6),
    "firecracker": (1175, 0.15), "handgun": (523, 0.12), "jump1": (659, 0.15), "machinegun": (392, 0.08),
    "powerup": (988, 0.3), "revolver": (440, 0.15), "shotgun": (220, 0.25), "throw": (587, 0.2),
    "uzi": (494, 0.06),
}
# name: (frequency Hz, seconds)
MUSIC = {"Failing Defense": (220, 20), "Mistake the Getaway": (262, 20), "Movement Proposition": (196, 20)}
# The tremolo makes the loudness rise and fall, so the narrator's mouth opens and closes.
NARRATION = {
    "WELCOME1": (180, 4), "TUTORIAL1": (200, 3), "TUTORIAL1M1": (220, 3), "TUTORIALM2": (240, 3),
    "TUTORIAL2": (260, 3), "TUTORIAL3": (280, 3), "TUTORIAL4": (300, 3), "TUTORIAL5": (320, 3),
}


def string7(s):
    b = s.encode("utf-8")
    return bytes([len(b)]) + b  # every name here is shorter than 128 bytes


def xnb(readers, body):
    data = bytes([len(readers)]) + b"".join(string7(r) + struct.pack("<i", 0) for r in readers)
    data += b"\x00" + b"\x01" + body  # no shared resources; the asset uses reader 1
    return b"XNBd" + bytes([5, 0]) + struct.pack("<i", 10 + len(data)) + data


def sound_effect(freq, secs):
    n = int(RATE * secs)
    pcm = b"".join(struct.pack("<h", int(20000 * math.exp(-3 * i / n) * math.sin(2 * math.pi * freq * i / RATE)))
                   for i in range(n))
    # WAVEFORMATEX: PCM, mono, rate, bytes/s, block align, bits, extra size
    fmt = struct.pack("<hhiihhh", 1, 1, RATE, RATE * 2, 2, 16, 0)
    body = struct.pack("<i", len(fmt)) + fmt + struct.pack("<i", len(pcm)) + pcm
    body += struct.pack("<iii", 0, n, int(secs * 1000))
    return xnb(["Microsoft.Xna.Framework.Content.SoundEffectReader"], body)


def song(folder, name, freq, secs, effects):
    os.makedirs(os.path.join(ROOT, folder), exist_ok=True)
    ogg = os.path.join(ROOT, folder, name + ".ogg")
    subprocess.run(["sox", "-n", "-r", "44100", "-c", "1", ogg, "synth", str(secs), "sine", str(freq), "vol", "0.7"] + effects,
                   check=True)
    body = string7(name + ".ogg") + b"\x02" + struct.pack("<i", secs * 1000)  # int through Int32Reader (2)
    with open(os.path.join(ROOT, folder, name + ".xnb"), "wb") as f:
        f.write(xnb(["Microsoft.Xna.Framework.Content.SongReader", "Microsoft.Xna.Framework.Content.Int32Reader"], body))


os.makedirs(os.path.join(ROOT, "sfx"), exist_ok=True)
for name, (freq, secs) in SFX.items():
    with open(os.path.join(ROOT, "sfx", name + ".xnb"), "wb") as f:
        f.write(sound_effect(freq, secs))
for name, (freq, secs) in MUSIC.items():
    song("music/incompetech", name, freq, secs, ["tremolo", "0.5", "60"])
for name, (freq, secs) in NARRATION.items():
    song("Narration", name, freq, secs, ["tremolo", "3", "100"])
