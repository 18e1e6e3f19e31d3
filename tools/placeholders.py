#!/usr/bin/env python3
"""Writes the placeholder content of src/Content as MonoGame .xnb files (DesktopGL, XNB 5).

Usage: python3 tools/placeholders.py [content-dir]   (default: src/Content beside this folder)

Writes one flat-colour opaque Texture2D for every fixed texture name the code loads and for
every texture the CSVs under LevelData/ name (TextureData col 1, Backgrounds/Foregrounds col 6,
Missions col 2 under MissionImageData\\, Movie col 0, Credits icons\\ rows), sized for the rows
that use it; a short silent SoundEffect for each Audio\\ sound; and each Song as an .xnb that
points at the committed Audio/silence.ogg (60 s, made once with oggenc: a song that ends restarts
from MonoGame's streaming thread, which throws if the game is closing then). Re-run it after the
CSVs change; it deletes nothing. The fonts under Fonts/ are not written here: they were built once
with dotnet-mgcb 3.8.3 (TextureFormat=Color, PremultiplyAlpha=False as XNA 3.1's content was
not premultiplied, compressed) from Debian's DejaVu fonts, characters
32-126 and 169, DefaultCharacter '?': Miramonte 14, Miramonte18 18, MiramonteLarge 24,
MiramonteExtraLarge 36, MiramonteJumbo 48 (DejaVuSans), MiramonteBold 24 (DejaVuSans-Bold),
MiramonteItalicBold 18 (DejaVuSans-BoldOblique).
"""
import csv
import glob
import os
import struct
import sys
import zlib

CONTENT = sys.argv[1] if len(sys.argv) > 1 else os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'src', 'Content')
MAX_SIDE = 2048  # the Reach profile (MonoGame's default) refuses larger textures

HERO, HERO2, BOSS, MINIBOSS, ENEMY, ITEM = (40, 90, 230), (40, 190, 60), (220, 30, 30), (170, 30, 120), (255, 140, 0), (240, 220, 40)
GROUNDS = [(60, 60, 60), (85, 65, 45), (50, 45, 40), (100, 80, 60), (75, 75, 80)]

# name: (width, height, colour)
TEXTURES = {
    'Menu\\TitleScreen': (1280, 720, (30, 40, 70)),
    'Menu\\Background_super_wide': (2048, 720, (20, 20, 40)),
    'Menu\\GameLogo': (600, 200, (200, 160, 30)),
    'Menu\\_aButtonLarge': (60, 60, (40, 170, 60)),
    'Textures\\GoBack': (120, 60, (200, 40, 40)),
    'Textures\\grey': (1, 1, (128, 128, 128)),
    'Menu\\LoadingScreen': (1280, 720, (15, 15, 25)),
    'Menu\\Load1': (64, 64, (220, 220, 220)),
    'Textures\\wormhole': (256, 256, (70, 30, 110)),
    'Menu\\PlayerSelectScreen1': (1280, 720, (30, 60, 110)),
    'Menu\\PlayerSelectScreen2': (1280, 720, (30, 100, 50)),
    'Menu\\Player2Select': (1280, 720, (60, 60, 60)),
    'Textures\\heroFallingSmall': (100, 150, HERO),
    'Textures\\hero2fall': (100, 150, HERO2),
    'Textures\\Exit': (200, 80, (90, 90, 90)),
    'Textures\\buygame': (1280, 720, (60, 40, 20)),
    'Menu\\Unplugged': (1280, 720, (80, 20, 20)),
    'CharacterAnimations\\BodyParts': (200, 40, ITEM),
    'Textures\\Level1BossIntro': (300, 150, (240, 200, 200)),
    'BackgroundObjects\\backgroundItems': (1280, 1280, (255, 255, 255)),
    'Textures\\HeroProgressBar': (400, 30, (60, 200, 60)),
    'Textures\\AButton': (40, 40, (40, 170, 60)),
    'Textures\\ClearLevel': (400, 100, (200, 120, 0)),
    'Textures\\Blood': (1280, 300, (120, 0, 0)),
    'Textures\\Blood2': (1280, 300, (90, 0, 0)),
    'Textures\\HeroJoySet': (1000, 250, HERO),  # four 250 px frames
    'Textures\\Hero2JoySet': (1000, 250, HERO2),
    'CharacterAnimations\\heroAnimations': (1500, 150, HERO),
    'CharacterAnimations\\hero2Animations': (1500, 150, HERO2),
}
for i in range(8):
    TEXTURES['Menu\\Instructions%d' % i] = (1280, 720, (40 + 15 * i, 50, 70))

SOUNDS = ['jump', 'jumpHero2', 'punch', 'punchHero2', 'punch2', 'punch2Hero2', 'shocked', 'click', 'fail',
    'failHero2', 'lazer', 'lazerGroup', 'missle', 'throw', 'zap', 'explode', 'explodeBadGuy', 'explosion-02',
    'Evil_Growl', 'yeah', 'intro1', 'alright', 'fallingShip', 'fall', 'robotYell', 'fulgoraLaugh',
    'lastBossLaugh', 'hit']
SONGS = ['Dmented-Live_This_Way'] + ['level%d' % n for n in range(1, 11)]


def uleb(n):
    out = b''
    while n >= 0x80:
        out += bytes([n & 0x7F | 0x80])
        n >>= 7
    return out + bytes([n])


def xstr(s):
    b = s.encode('utf-8')
    return uleb(len(b)) + b


def lz4_len(n):
    return b'\xff' * (n // 255) + bytes([n % 255])


def lz4(head, unit, count, tail):
    """LZ4 block of head + unit*count + tail: the repeats are one match at offset len(unit)."""
    match = len(unit) * (count - 1) - 12
    lits = head + unit
    out = bytes([min(len(lits), 15) << 4 | min(match - 4, 15)])
    out += (lz4_len(len(lits) - 15) if len(lits) >= 15 else b'') + lits + struct.pack('<H', len(unit))
    out += lz4_len(match - 19) if match - 4 >= 15 else b''
    lits = (unit * 12)[:12] + tail
    return out + bytes([min(len(lits), 15) << 4]) + (lz4_len(len(lits) - 15) if len(lits) >= 15 else b'') + lits


def write_xnb(name, readers, head, unit=b'', count=0, tail=b''):
    """head + unit*count + tail is the primary object; long repeats are written LZ4-compressed."""
    prefix = uleb(len(readers)) + b''.join(xstr(r) + struct.pack('<i', 0) for r in readers) + uleb(0) + uleb(1)
    size = len(prefix) + len(head) + len(unit) * count + len(tail)
    if len(unit) * count >= 256:
        body, flags = struct.pack('<I', size) + lz4(prefix + head, unit, count, tail), 0x40
    else:
        body, flags = prefix + head + unit * count + tail, 0
    path = os.path.join(CONTENT, *name.split('\\')) + '.xnb'
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, 'wb') as f:
        f.write(b'XNBd\x05' + bytes([flags]) + struct.pack('<I', 10 + len(body)) + body)


def texture(name, w, h, rgb):
    w, h = min(max(w, 1), MAX_SIDE), min(max(h, 1), MAX_SIDE)
    head = struct.pack('<iIIII', 0, w, h, 1, w * h * 4)  # SurfaceFormat.Color, one level
    write_xnb(name, ['Microsoft.Xna.Framework.Content.Texture2DReader'], head, bytes(rgb) + b'\xff', w * h)


def sound(name):
    rate, samples = 22050, 2205  # 0.1 s of 16-bit mono silence
    fmt = struct.pack('<HHIIHHH', 1, 1, rate, rate * 2, 2, 16, 0)
    head = struct.pack('<i', len(fmt)) + fmt + struct.pack('<i', samples * 2)
    write_xnb(name, ['Microsoft.Xna.Framework.Content.SoundEffectReader'], head, b'\0\0', samples,
        struct.pack('<iii', 0, samples, 100))


def song(name):
    write_xnb(name, ['Microsoft.Xna.Framework.Content.SongReader', 'Microsoft.Xna.Framework.Content.Int32Reader'],
        xstr('silence.ogg') + uleb(2) + struct.pack('<i', 60000))  # file beside the .xnb; Int32 object, ms


def rows(pattern):
    for path in sorted(glob.glob(os.path.join(CONTENT, 'LevelData', pattern))):
        with open(path, newline='', encoding='utf-8-sig') as f:
            for row in csv.reader(f):
                if row:
                    yield row


def num(s):
    try:
        return int(float(s))
    except ValueError:
        return 0


def data_textures():
    """name -> [width, height, colour] for every texture the CSVs name."""
    found = {}

    def need(name, w, h, rgb):
        if not name:
            return
        t = found.setdefault(name, [1, 1, rgb])
        t[0], t[1] = max(t[0], w), max(t[1], h)

    types = {}
    for row in rows('*/Objects.csv'):
        if len(row) > 4:
            types.setdefault(row[1], row[4])
    for row in rows('*/TextureData.csv'):
        if len(row) < 4:
            continue
        w, h, cols, lines = num(row[2]), num(row[3]), 15, 1  # Dying runs 15 frames on any row
        for entry in row[4:]:
            p = [num(v) for v in entry.split('=')[1:]] + [0]
            if len(p) < 3:
                continue
            if row[0] == 'bodyParts':
                cols = max(cols, p[1] + 1)
            else:
                cols = max(cols, p[1], p[2] + 1)
            lines = max(lines, p[0] + 1)
        need(row[1], w * cols, h * lines, role(row[0], types.get(row[0], '')))
    for row in rows('*/Backgrounds.csv'):
        if len(row) > 6:
            need(row[6], num(row[0]) + num(row[2]), num(row[1]) + num(row[3]), GROUNDS[zlib.crc32(row[6].encode()) % len(GROUNDS)])
    for row in rows('*/Foregrounds.csv'):
        if len(row) > 6:
            need(row[6], num(row[0]) + num(row[2]), num(row[1]) + num(row[3]), GROUNDS[zlib.crc32(row[6].encode()) % len(GROUNDS)])
    for row in rows('*/Missions.csv'):
        if len(row) > 2 and row[2]:
            need('MissionImageData\\' + row[2], 128, 128, (120, 60, 160))
    for row in rows('*/Movie.csv'):
        need(row[0], 640, 360, (20, 70, 90))
    for row in rows('Credits/Credits.csv'):
        if len(row) > 3 and row[0].strip() == '3':
            need('icons\\' + row[3], 200, 200, (100, 100, 160))
    return found


def role(name, objtype):
    low = name.lower()
    if objtype == 'GoodGuy' or low.startswith('hero'):
        return HERO2 if 'hero2' in low else HERO
    if objtype == 'MiniBoss' or 'miniboss' in low:
        return MINIBOSS
    if objtype == 'Boss' or 'boss' in low:
        return BOSS
    if objtype.startswith('BadGuy') or objtype == 'Shocker':
        return ENEMY
    if objtype or low in ('bodyparts', 'health', 'gun', 'grenade', 'trashcan', 'trashcan2', 'crate', 'spacepart', 'bench'):
        return ITEM
    return ENEMY


def main():
    textures = {n: list(t) for n, t in TEXTURES.items()}
    for name, (w, h, rgb) in data_textures().items():
        t = textures.setdefault(name, [w, h, rgb])
        t[0], t[1] = max(t[0], w), max(t[1], h)
    for a, b in (('heroAnimations', 'hero2Animations'), ('hero2Animations', 'heroAnimations')):  # one layout
        t, u = textures['CharacterAnimations\\' + a], textures['CharacterAnimations\\' + b]
        t[0], t[1] = max(t[0], u[0]), max(t[1], u[1])
    for name, (w, h, rgb) in sorted(textures.items()):
        texture(name, w, h, rgb)
    for name in SOUNDS:
        sound('Audio\\' + name)
    for name in SONGS:
        song('Audio\\' + name)
    print('%d textures, %d sounds, %d songs under %s' % (len(textures), len(SOUNDS), len(SONGS), os.path.normpath(CONTENT)))


main()
