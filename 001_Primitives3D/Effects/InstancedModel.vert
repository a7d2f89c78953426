// Vertex shader of the InstancedModel effect (GLSL 1.10, as MonoGame's own OpenGL effects).
// pack_effect.py stores it twice: as is for NoInstancing and NoInstancingModels, and with
// "#define INSTANCED" in front for HardwareInstancing.
#ifdef GL_ES
precision highp float;
precision mediump int;
#endif

// World, View and Projection, four vec4 each. MonoGame uploads an XNA matrix column by column:
// vs_uniforms_vec4[WORLD + j] holds (M1j, M2j, M3j, M4j), so dot(v, it) is component j of the
// row-vector product v * World.
uniform vec4 vs_uniforms_vec4[12];
#define WORLD 0
#define VIEW 4
#define PROJECTION 8
// Set by MonoGame before each draw: flips Y when drawing into a render target.
uniform vec4 posFixup;

attribute vec4 vs_v0;   // POSITION0
attribute vec4 vs_v1;   // NORMAL0
attribute vec4 vs_v2;   // COLOR0, a Color normalised to 0..1
#ifdef INSTANCED
attribute vec4 vs_v3;   // BLENDWEIGHT0..3: the rows of the instance matrix
attribute vec4 vs_v4;
attribute vec4 vs_v5;
attribute vec4 vs_v6;
#endif

varying vec3 vWorldPos;
varying vec3 vNormal;
varying vec4 vColor;

// p * M for the XNA matrix at vs_uniforms_vec4[m], taken as affine: the fourth column
// (M14, M24, M34, M44) carries the tint and the material, so it is left out and w stays 1.
vec3 affine(vec3 p, int m)
{
    vec4 p1 = vec4(p, 1.0);
    return vec3(dot(p1, vs_uniforms_vec4[m]), dot(p1, vs_uniforms_vec4[m + 1]), dot(p1, vs_uniforms_vec4[m + 2]));
}

// The same for a direction: no translation.
vec3 rotate(vec3 n, int m)
{
    return vec3(dot(n, vs_uniforms_vec4[m].xyz), dot(n, vs_uniforms_vec4[m + 1].xyz), dot(n, vs_uniforms_vec4[m + 2].xyz));
}

// Full p * M, for View and Projection.
vec4 transform(vec4 p, int m)
{
    return vec4(dot(p, vs_uniforms_vec4[m]), dot(p, vs_uniforms_vec4[m + 1]), dot(p, vs_uniforms_vec4[m + 2]), dot(p, vs_uniforms_vec4[m + 3]));
}

void main()
{
    vec3 pos = vs_v0.xyz;
    vec3 normal = vs_v1.xyz;
#ifdef INSTANCED
    // Row vector times the instance matrix; its fourth column is the tint (M14, M24, M34) and
    // the material (M44). World is the identity here.
    pos = pos.x * vs_v3.xyz + pos.y * vs_v4.xyz + pos.z * vs_v5.xyz + vs_v6.xyz;
    normal = normal.x * vs_v3.xyz + normal.y * vs_v4.xyz + normal.z * vs_v5.xyz;
    vec3 tint = vec3(vs_v3.w, vs_v4.w, vs_v5.w);
#else
    vec3 tint = vs_uniforms_vec4[WORLD + 3].xyz;
#endif
    pos = affine(pos, WORLD);
    normal = rotate(normal, WORLD);

    vWorldPos = pos;
    vNormal = normal;
    vColor = vec4(vs_v2.rgb * tint, vs_v2.a);

    gl_Position = transform(transform(vec4(pos, 1.0), VIEW), PROJECTION);

    // MonoGame's fix-up, as in its own shaders: render-target flip, half-pixel offset and
    // OpenGL's -1..1 depth range.
    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}
