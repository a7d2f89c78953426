#!/usr/bin/env python3
# Writes every texture the game names as a blank placeholder: one plain opaque colour per texture
# (picked from its name), at the size the code implies, as a MonoGame Texture2D .xnb (uncompressed
# XNB, Texture2DReader, SurfaceFormat.Color, one mip level) under Content/images/.
# Rebuild (from the repository root): python3 002_MapTools/Content/make_textures.py
import colorsys, hashlib, os, struct

# Sheets cut into frames (AnimComponent reads every pixel): frame width x columns by frame height x rows,
# from the AddModelFromImg, Narrator and Player calls.
FRAMED = {
    'enemies/walker': (12, 12), 'fire': (16, 23), 'enemies/ninja': (15, 13), 'enemies/shooter': (14, 13),
    'enemies/slime': (12, 9), 'enemies/zombie': (10, 13), 'guns/bullet': (6, 6), 'gem': (21, 13),
    'guns/mine': (26, 6), 'guns/firecracker': (10, 7), 'guns/flame': (22, 11), 'guns/rocket': (30, 6),
    'smoketuft': (9, 20), 'checkpoint': (40, 35), 'spudster': (11, 15), 'talkface': (44, 32),
    'robotface': (198, 22), 'monsterface': (184, 29), 'moon': (200, 25), 'king': (240, 38),
}
# Whole-texture enemies: their GenericEnemyDefinition box (EnemyDefinitionCreator) / 8, as the framed
# ones roughly are, so the model (scaled to the box height) keeps the box's proportions.
ENEMIES = {
    'dragon': (33, 23), 'horse': (27, 24), 'spearman': (12, 14), 'bomber': (8, 14), 'slimespitter': (17, 11),
    'slimeboom': (20, 14), 'armadillo': (20, 11), 'meatboi': (16, 18), 'zombiebig': (24, 24),
    'zombiefat': (16, 20), 'zombieleap': (13, 13), 'zombiepuke': (20, 20), 'zombiespeed': (14, 18),
    'skeleton': (10, 13), 'flybot': (12, 19), 'bombbot': (13, 10), 'bigbot': (26, 24), 'jumpbot': (10, 10),
    'toasterbot': (13, 13), 'spiderbot': (11, 24), 'skurrybot': (10, 11), 'shieldbot': (11, 13),
    'knight': (10, 13), 'longlegs': (15, 25), 'bee': (10, 10), 'flysquid': (12, 12),
    'bullets/slimespit': (6, 6), 'bullets/toast': (7, 6), 'bullets/barfBullet': (6, 6),
    'bullets/explodeBullet': (8, 8), 'bullets/shooterBullet': (5, 5),
}
# Guns are drawn at 0.07-0.1 units a voxel beside an 0.8-unit player; bullets are scaled to their shot size.
GUNS = {
    'dualguns': (10, 7), 'handgun': (8, 6), 'machinegun': (14, 7), 'minigun': (16, 8), 'cannon': (14, 8),
    'canonball': (7, 7), 'backfire': (12, 6), 'bomb': (7, 7), 'combatshotty': (16, 6), 'revolver': (10, 6),
    'shotgun': (16, 5), 'flamethrower': (16, 7), 'grenades': (6, 6), 'rocketlauncher': (18, 7),
    'explosion': (16, 16), 'spiketrap': (9, 4), 'uzi': (8, 6), 'rocketmachine': (18, 8), 'dualuzis': (10, 7),
    'dualshotty': (16, 7), 'bubblegun': (12, 7), 'spreadgun': (14, 7),
}
# Weapon name labels float on 600x60 gems: 4 pixels a letter, 6 high.
LABELS = ['combatshotgun', 'dualhandguns', 'firecrackers', 'flamethrower', 'grenadelauncher', 'handcannon',
          'handgun', 'machinegun', 'mines', 'minigun', 'revolver', 'rocketlauncher', 'shotgun', 'selfsplosion',
          'buttgun', 'spreadgun', 'dualshotgun', 'deathball', 'spiketraps', 'fountaingun', 'bubblegun', 'uzi',
          'dualuzi', 'rocketmachinegun']
# PlayField's tile textures (one voxel a pixel, so kept small).
TILES = ['back2', 'back1', 'back1b2', 'back1b3', 'back1b4', 'back1b5', 'back1b6', 'back3', 'back3b', 'back3c',
         'back3d', 'back3e', 'back4', 'front2', 'front2b2', 'front2b3', 'front2b4', 'front2b5', 'front1',
         'front1b2', 'front1b3', 'front1b4', 'front1b5', 'front1b6', 'front4', 'front4b2', 'front4b3',
         'front4b4', 'front4b5', 'front4b6', 'front3']
# 2D sprites: the menu panel (screens grow it to 300-440 x 250-370), buttons (drawn at half size, rows
# 40 apart), the editor's marker (one tile). Then the HUD heart (0.05 a voxel, 0.7 apart) and lava (unused).
SPRITES = {'menubg': (300, 250), 'abutton': (64, 64), 'xbutton': (64, 64), 'lock': (64, 64),
           'whitesquare': (8, 8), 'heart': (9, 8), 'lava': (8, 8)}

TABLE = {}
TABLE.update(FRAMED)
TABLE.update({'enemies/' + n: s for n, s in ENEMIES.items()})
TABLE.update({'guns/' + n: s for n, s in GUNS.items()})
TABLE.update({'guns/text/' + n: (4 * len(n), 6) for n in LABELS})
TABLE.update({'tiles/' + n: (8, 8) for n in TILES})
TABLE.update(SPRITES)

READER = b'Microsoft.Xna.Framework.Content.Texture2DReader, MonoGame.Framework, Version=3.8.3.0, Culture=neutral, PublicKeyToken=null'


def colour(name):
    if name == 'whitesquare':
        return (255, 255, 255)
    if name == 'menubg':
        return (40, 40, 60)
    h = hashlib.md5(name.encode()).digest()
    # Back tiles dark, everything else bright, so walls stay behind what can be stood on or shot.
    value = 0.4 if name.startswith('tiles/back') else 0.8
    return tuple(int(c * 255) for c in colorsys.hsv_to_rgb(h[0] / 255, 0.5 + h[1] / 512, value))


def xnb(width, height, rgb):
    pixels = bytes(rgb + (255,)) * (width * height)
    body = (bytes([1, len(READER)]) + READER + struct.pack('<i', 0) + bytes([0, 1])
            + struct.pack('<5i', 0, width, height, 1, len(pixels)) + pixels)
    # 'XNB', platform 'd' (DesktopGL), version 5, flags 0 (uncompressed), then the whole file's size.
    return b'XNBd' + bytes([5, 0]) + struct.pack('<i', 10 + len(body)) + body


if __name__ == '__main__':
    root = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'images')
    for name, (w, h) in TABLE.items():
        path = os.path.join(root, name + '.xnb')
        os.makedirs(os.path.dirname(path), exist_ok=True)
        with open(path, 'wb') as f:
            f.write(xnb(w, h, colour(name)))
    print(len(TABLE), 'textures')
