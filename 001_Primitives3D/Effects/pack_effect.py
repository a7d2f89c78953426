# Packs InstancedModel.vert/.frag as a MonoGame 3.8 OpenGL effect (MGFX version 10, profile 0)
# inside an .xnb that Content.Load<Effect>("InstancedModel") reads. Rebuild with:
#   python3 001_Primitives3D/Effects/pack_effect.py
# (writes 001_Primitives3D/Content/InstancedModel.xnb). No HLSL compiler is involved: the GLSL is
# stored as text, with the parameter, constant buffer, attribute and technique tables that
# MonoGame's Effect reader expects.
import os
import struct
import zlib

HERE = os.path.dirname(os.path.abspath(__file__))
OUT = os.path.join(HERE, '..', 'Content', 'InstancedModel.xnb')

# EffectParameterClass / EffectParameterType / VertexElementUsage values.
SCALAR, VECTOR, MATRIX, STRUCT = 0, 1, 2, 4
VOID, SINGLE = 0, 3
POSITION, COLOR, NORMAL, BLENDWEIGHT = 0, 1, 3, 7

GRAY = 128 / 255.0
IDENTITY = [1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1]

# (class, type, name, rows, columns, default values or struct members). Defaults match
# GeometricPrimitive's starting values, which it does not push itself.
LIGHT = [
    (VECTOR, SINGLE, 'color', 1, 4, [GRAY, GRAY, GRAY, 1.0]),
    (VECTOR, SINGLE, 'position', 1, 4, [0, 0, 0, 0]),
    (SCALAR, SINGLE, 'falloff', 1, 1, [0]),
    # SetValue(int) on a Single parameter converts, so range may stay a float.
    (SCALAR, SINGLE, 'range', 1, 1, [3000]),
]
PARAMETERS = [
    (MATRIX, SINGLE, 'World', 4, 4, IDENTITY),               # 0
    (MATRIX, SINGLE, 'View', 4, 4, IDENTITY),                # 1
    (MATRIX, SINGLE, 'Projection', 4, 4, IDENTITY),          # 2
    (VECTOR, SINGLE, 'cameraPosition', 1, 3, [0, 0, 0]),     # 3
    (VECTOR, SINGLE, 'AmbientLight', 1, 3, [GRAY] * 3),      # 4
    (SCALAR, SINGLE, 'DiffuseLight', 1, 1, [0.6]),           # 5
    (SCALAR, SINGLE, 'SpecularPow', 1, 1, [15]),             # 6
    (SCALAR, SINGLE, 'SpecularIntensity', 1, 1, [1.0]),      # 7
    # A struct: MonoGame's constant buffers upload top-level parameters only, so it is in none.
    (STRUCT, VOID, 'light', 0, 0, LIGHT),                    # 8
]

# Constant buffers: uniform name, size in bytes, (parameter index, byte offset) as the
# #defines in the shaders lay them out.
CBUFFERS = [
    ('vs_uniforms_vec4', 192, [(0, 0), (1, 64), (2, 128)]),
    ('ps_uniforms_vec4', 48, [(4, 0), (3, 16), (5, 32), (6, 36), (7, 40)]),
]

MESH = [('vs_v0', POSITION, 0), ('vs_v1', NORMAL, 0), ('vs_v2', COLOR, 0)]
INSTANCE = [('vs_v%d' % (3 + i), BLENDWEIGHT, i) for i in range(4)]


def read(name):
    with open(os.path.join(HERE, name)) as f:
        return f.read()


VERT = read('InstancedModel.vert')
# (is vertex shader, GLSL, constant buffer indices, attributes)
SHADERS = [
    (True, VERT, [0], MESH),                                       # 0
    (True, '#define INSTANCED\n' + VERT, [0], MESH + INSTANCE),    # 1
    (False, read('InstancedModel.frag'), [1], []),                 # 2
]
# technique name, vertex shader, pixel shader (one pass each, no render states)
TECHNIQUES = [
    ('HardwareInstancing', 1, 2),
    ('NoInstancing', 0, 2),
    ('NoInstancingModels', 0, 2),
]


def string(s):
    # .NET BinaryReader.ReadString: 7-bit encoded length, then UTF-8.
    data = s.encode('utf-8')
    n, out = len(data), b''
    while n >= 0x80:
        out += bytes([(n & 0x7f) | 0x80])
        n >>= 7
    return out + bytes([n]) + data


def i32(v):
    return struct.pack('<i', v)


def parameters(params):
    out = i32(len(params))
    for cls, typ, name, rows, cols, value in params:
        out += bytes([cls, typ]) + string(name) + string('') + i32(0) + bytes([rows, cols])
        if cls == STRUCT:
            out += parameters([]) + parameters(value)
        else:
            out += parameters([]) + parameters([]) + struct.pack('<%df' % len(value), *value)
    return out


def effect():
    body = i32(len(CBUFFERS))
    for name, size, members in CBUFFERS:
        body += string(name) + struct.pack('<h', size) + i32(len(members))
        for index, offset in members:
            body += i32(index) + struct.pack('<H', offset)
    body += i32(len(SHADERS))
    for is_vertex, glsl, cbuffers, attributes in SHADERS:
        code = glsl.encode('ascii')
        body += bytes([is_vertex]) + i32(len(code)) + code
        body += bytes([0])                                  # no samplers
        body += bytes([len(cbuffers)] + cbuffers)
        body += bytes([len(attributes)])
        for name, usage, index in attributes:
            # MonoGame looks the location up by name after linking.
            body += string(name) + bytes([usage, index]) + struct.pack('<h', 0)
    body += parameters(PARAMETERS)
    body += i32(len(TECHNIQUES))
    for name, vs, ps in TECHNIQUES:
        body += string(name) + i32(0) + i32(1)
        body += string('P0') + i32(0) + i32(vs) + i32(ps) + bytes([0, 0, 0])
    # Header: signature, version 10, profile 0 (OpenGL), a key for the device's effect cache.
    key = zlib.crc32(body) - (1 << 31)
    return b'MGFX' + bytes([10, 0]) + i32(key) + body + b'MGFX'


def xnb(payload):
    reader = ('Microsoft.Xna.Framework.Content.EffectReader, Microsoft.Xna.Framework.Graphics, '
              'Version=4.0.0.0, Culture=neutral, PublicKeyToken=842cf8be1de50553')
    # One type reader (version 0), no shared resources, then the asset: reader 1, EffectReader's
    # length-prefixed MGFX bytes.
    content = bytes([1]) + string(reader) + i32(0) + bytes([0, 1]) + i32(len(payload)) + payload
    # 'd' = DesktopGL, format version 5, no compression, total file size.
    return b'XNBd' + bytes([5, 0]) + i32(10 + len(content)) + content


if __name__ == '__main__':
    with open(OUT, 'wb') as f:
        f.write(xnb(effect()))
    print('wrote', os.path.normpath(OUT))
