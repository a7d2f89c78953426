// Pixel shader of the InstancedModel effect, shared by all three techniques.
#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

uniform vec4 ps_uniforms_vec4[3];
#define AmbientLight ps_uniforms_vec4[0].xyz
#define cameraPosition ps_uniforms_vec4[1].xyz
#define DiffuseLight ps_uniforms_vec4[2].x
#define SpecularPow ps_uniforms_vec4[2].y
#define SpecularIntensity ps_uniforms_vec4[2].z

varying vec3 vWorldPos;
varying vec3 vNormal;
varying vec4 vColor;    // vertex color times the tint

void main()
{
    vec3 n = normalize(vNormal);
    // The light sits at the camera (GeometricPrimitive puts light.position there), so the
    // direction to the light is also the direction to the eye.
    vec3 toCamera = normalize(cameraPosition - vWorldPos);
    float diffuse = max(dot(n, toCamera), 0.0);
    float specular = 0.0;
    if (diffuse > 0.0)
        specular = pow(max(dot(reflect(-toCamera, n), toCamera), 0.0), SpecularPow) * SpecularIntensity;

    gl_FragColor = vec4(vColor.rgb * (AmbientLight + DiffuseLight * diffuse) + specular, vColor.a);
}
