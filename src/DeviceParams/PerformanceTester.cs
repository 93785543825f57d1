/*
 * Counts how many frames the device renders in five seconds under heavy GPU and CPU load.
 * StartTest creates one persistent GameObject with this component, and Init builds fractal cube
 * mesh data on a worker thread, then changes the volatile state that Update polls on the main
 * thread. Update then builds 125 mesh instances and an offscreen camera, starts 16 busy threads,
 * waits one second of warm-up and counts frames for TEST_DURATION seconds. It saves the result to
 * PlayerPrefs when the run counts as successful, calls the finish delegate and destroys its
 * GameObject. The static Test* getters read the saved values.
 */
using System.Collections.Generic;
using System;
using System.Threading;
using UnityEngine;

namespace DeviceParams
{
    public class PerformanceTester : MonoBehaviour
    {
        /// <summary>
        /// Seconds of measured frames. This is also saved and checked by TestPerformed, so changing
        /// it makes earlier saved results fail that check.
        /// </summary>
        private const int TEST_DURATION = 5;
        /// <summary>
        /// Saved with each result, and TestPerformed accepts only stored results whose version
        /// matches.
        /// </summary>
        private const int VERSION = 1;

        private enum State
        {
            CreatingMeshData,
            InstanciateTasks,
            Heating,
            ActualTest
        }

        /// <summary>
        /// Receives the success flag, TEST_DURATION, the counted frames and VERSION.
        /// </summary>
        public delegate void TestFinishedDelegate(bool testWasSuccessful, int duration, int frameCount, int version);

        private static PerformanceTester instance;

        /// <summary>
        /// Each cube uses 24 vertices, its 8 corners repeated three times so that each face group
        /// can carry its own normal and UVs. Its 12 triangles need 36 indices.
        /// </summary>
        private const int CUBE_VERTICE_COUNT = 24;
        private const int CUBE_TRIANGLES_COUNT = 2 * 6;
        private const int CUBE_INDICE_COUNT = 3 * 2 * 6;
        /// <summary>
        /// Subdivision depth: each level replaces a cube with 20 smaller ones, giving 20^2 = 400
        /// cubes at level 2.
        /// </summary>
        private const int RECURSION_LEVEL = 2;

        /// <summary>
        /// 400 cubes × 24 gives 9600 vertices, and 400 × 36 gives 14400 indices.
        /// </summary>
        static readonly int TOTAL_VERTEX_COUNT = (int)(Mathf.Pow(20, RECURSION_LEVEL) * CUBE_VERTICE_COUNT);
        static readonly int TOTAL_INDEX_COUNT = (int)(Mathf.Pow(20, RECURSION_LEVEL) * CUBE_INDICE_COUNT);

        private struct MeshData
        {
            public Vector3[] vertice;
            public Vector2[] uvs;
            public int[] indice;
        }
        /// <summary>
        /// Written by the worker thread in Init and read by CreateMeshObject only after state
        /// becomes InstanciateTasks.
        /// </summary>
        private MeshData threadableMesh;

        private Material material;
        private RenderTexture renderTexture;

        private List<Thread> cpuThreads;
        /// <summary>
        /// Volatile so the 16 busy threads see the stop flag when the main thread sets it.
        /// </summary>
        private volatile bool cpuThreadsContinue;

        /// <summary>
        /// Volatile because the mesh worker thread writes it and Update reads it every frame.
        /// </summary>
        private volatile State state;
        private float startTime;
        private int frameCount;
        private TestFinishedDelegate onTestFinished;


        private static GameObject go = null;

        // Versionned keys
        public static bool TestPerformed
        {
            // The stored values stay at -1 until a successful test saves them, so this is false
            // before that test and after VERSION or TEST_DURATION changes.
            get { return testVersion.Get() != -1 && testVersion.Get() == VERSION && testDuration.Get() == TEST_DURATION; }
        }

        public static int TestDuration
        {
            get { return testDuration.Get(); }
        }

        public static int TestFrameCount
        {
            get { return testFrameCount.Get(); }
        }

        public static int TestVersion
        {
            get { return testVersion.Get(); }
        }

        /// <summary>
        /// A null delegate is ignored. While a tester object exists, further calls do nothing and
        /// their delegates are never invoked. Once the tester destroys its GameObject, Unity's null
        /// comparison makes go == null true again, so a new test can start.
        /// </summary>
        public static void StartTest(TestFinishedDelegate onTestFinished)
        {
            if (onTestFinished == null)
                return;

            if (go == null)
            {
                go = new GameObject("PerformanceTester");
                GameObject.DontDestroyOnLoad(go);
                instance = go.AddComponent<PerformanceTester>();
                instance.Init(onTestFinished);
            }
        }


        /// <summary>
        /// Keys persist across runs, and -1 marks a value that was never saved.
        /// </summary>
        private static CachedPlayerPrefInt testDuration = new CachedPlayerPrefInt("PerformanceTester_TestDuration", -1);
        private static CachedPlayerPrefInt testFrameCount = new CachedPlayerPrefInt("PerformanceTester_TestFrameCount", -1);
        private static CachedPlayerPrefInt testVersion = new CachedPlayerPrefInt("PerformanceTester_TestVersion", -1);


        /// <summary>
        /// Recursively fills one per-vertex array in the same order for every attribute. At level 0
        /// it writes one cube's 24 vertices from terminalFunc. Otherwise it splits the cube into a
        /// 3×3×3 grid and recurses into 20 of the 27 cells, each owning a contiguous block of
        /// 24×20^(recLevel-1) entries: 480 at level 2 and 24 at level 1.
        /// </summary>
        private static void FillVerticeProperty<VecType>(VecType[] data, int startIndex, Vector3 center, float size, int recLevel, Func<Vector3, float, int, VecType> terminalFunc)
        {
            if (recLevel <= 0)
            {
                for (int i = 0; i < CUBE_VERTICE_COUNT; ++i)
                    data[startIndex + i] = terminalFunc(center, size, i);
            }
            else
            {
                var valIdx = 0;
                // Create Sub cubes
                for (int i = 0; i < 3 * 3 * 3; ++i)
                {
                    int xInd = i % 3;
                    int yInd = (i / 3) % 3;
                    int zInd = (i / 9) % 3;

                    // Skips the cells with at least two middle coordinates, which are the six face
                    // centres and the body centre, leaving 20 of 27.
                    if (xInd == 1 && yInd == 1 || xInd == 1 && zInd == 1 || yInd == 1 && zInd == 1)
                    {
                        continue;
                    }

                    int nextWriteIdx = CUBE_VERTICE_COUNT * (int)Mathf.Pow(20, recLevel - 1);
                    int newStartIndex = startIndex + valIdx * nextWriteIdx;
                    float newSize = size / 3;
                    // Offsets are -1, 0 or 1 per axis. Scaled by newSize, a size-1 cube's cells
                    // are centred at -1/3, 0 or +1/3.
                    Vector3 newCenter = new Vector3(xInd - 1, yInd - 1, zInd - 1);
                    FillVerticeProperty(data, newStartIndex, center + newSize * newCenter, newSize, recLevel - 1, terminalFunc);

                    // Only kept cells advance the block index, so the 20 blocks are packed without
                    // gaps.
                    valIdx += 1;
                }
            }
        }

        static Vector3[] MakeVertice()
        {
            var result = new Vector3[TOTAL_VERTEX_COUNT];
            // Bits 0, 1 and 2 of the vertex index pick the x, y and z sign of a corner, so indices
            // 0-7, 8-15 and 16-23 each cover all 8 corners. For example, index 3 gives center +
            // size × (-0.5, -0.5, 0.5).
            FillVerticeProperty(result, 0, Vector3.zero, 1, RECURSION_LEVEL,
                (center, size, vertIndex) => center + size * new Vector3(
                    ((vertIndex & 0x001) != 0) ? -0.5f : 0.5f,
                    ((vertIndex & 0x002) != 0) ? -0.5f : 0.5f,
                    ((vertIndex & 0x004) != 0) ? -0.5f : 0.5f));
            return result;
        }

        static Vector3[] MakeNormals()
        {
            var result = new Vector3[TOTAL_VERTEX_COUNT];
            FillVerticeProperty(result, 0, Vector3.zero, 1, RECURSION_LEVEL, (center, size, vertIndex) =>
            {
                // Groups of 8 vertices get x, y and z normals in turn, with the sign taken from
                // that axis's corner bit. For example, index 9 is in the y group with bit 1 clear,
                // so its normal is +up.
                if (vertIndex / 8 == 0)
                    return (((vertIndex & 0x001) != 0) ? -1f : 1f) * Vector3.right;
                else if (vertIndex / 8 == 1)
                    return (((vertIndex & 0x002) != 0) ? -1f : 1f) * Vector3.up;
                else
                    return (((vertIndex & 0x004) != 0) ? -1f : 1f) * Vector3.forward;
            });
            return result;
        }

        static Vector2[] MakeUVs()
        {
            var result = new Vector2[TOTAL_VERTEX_COUNT];
            FillVerticeProperty(result, 0, Vector3.zero, 1, RECURSION_LEVEL, (center, size, i) =>
            {
                // Projects each corner onto the two axes other than the group's normal axis.
                // Adding 0.5 maps the unit cube's -0.5..0.5 range onto 0..1.
                if (i / 8 == 0)
                {
                    return new Vector2(
                        0.5f + center.y + size * (((i & 0x002) != 0) ? -0.5f : 0.5f),
                        0.5f + center.z + size * (((i & 0x004) != 0) ? -0.5f : 0.5f));
                }
                else if (i / 8 == 1)
                {
                    return new Vector2(
                        0.5f + center.x + size * (((i & 0x001) != 0) ? -0.5f : 0.5f),
                        0.5f + center.z + size * (((i & 0x004) != 0) ? -0.5f : 0.5f));
                }
                else
                {
                    return new Vector2(
                        0.5f + center.x + size * (((i & 0x001) != 0) ? -0.5f : 0.5f),
                        0.5f + center.y + size * (((i & 0x002) != 0) ? -0.5f : 0.5f));
                }
            });
            return result;
        }


        /// <summary>
        /// Follows FillVerticeProperty's ordering. At level 0 it writes one cube's 36 indices;
        /// otherwise it recurses into 20 child blocks whose index and vertex offsets advance in
        /// step, so each cube's triangles point at its own 24 vertices.
        /// </summary>
        private static void FillIndice(int[] indice, int subIndex, int baseIndex, int recLevel)
        {
            if (recLevel <= 0)
            {
                // Base Cube
                indice[subIndex + 0x00] = 0x00;
                indice[subIndex + 0x01] = 0x02;
                indice[subIndex + 0x02] = 0x06;

                indice[subIndex + 0x03] = 0x00;
                indice[subIndex + 0x04] = 0x06;
                indice[subIndex + 0x05] = 0x04;

                indice[subIndex + 0x06] = 0x01;
                indice[subIndex + 0x07] = 0x05;
                indice[subIndex + 0x08] = 0x07;

                indice[subIndex + 0x09] = 0x01;
                indice[subIndex + 0x0a] = 0x07;
                indice[subIndex + 0x0b] = 0x03;

                indice[subIndex + 0x0c] = 0x08;
                indice[subIndex + 0x0d] = 0x0c;
                indice[subIndex + 0x0e] = 0x0d;

                indice[subIndex + 0x0f] = 0x08;
                indice[subIndex + 0x10] = 0x0d;
                indice[subIndex + 0x11] = 0x09;

                indice[subIndex + 0x12] = 0x0a;
                indice[subIndex + 0x13] = 0x0b;
                indice[subIndex + 0x14] = 0x0f;

                indice[subIndex + 0x15] = 0x0a;
                indice[subIndex + 0x16] = 0x0f;
                indice[subIndex + 0x17] = 0x0e;

                indice[subIndex + 0x18] = 0x10;
                indice[subIndex + 0x19] = 0x11;
                indice[subIndex + 0x1a] = 0x13;

                indice[subIndex + 0x1b] = 0x10;
                indice[subIndex + 0x1c] = 0x13;
                indice[subIndex + 0x1d] = 0x12;

                indice[subIndex + 0x1e] = 0x15;
                indice[subIndex + 0x1f] = 0x14;
                indice[subIndex + 0x20] = 0x16;

                indice[subIndex + 0x21] = 0x15;
                indice[subIndex + 0x22] = 0x16;
                indice[subIndex + 0x23] = 0x17;

                // The table values are local to one cube, 0 to 23. Adding baseIndex points them at
                // this cube's vertex block, e.g. the second level-0 cube uses base 24.
                for (int i = 0; i < CUBE_INDICE_COUNT; ++i)
                    indice[subIndex + i] += baseIndex;
            }
            else
            {
                for (int i = 0; i < 20; ++i)
                {
                    int indiceOffset = CUBE_VERTICE_COUNT * (int)Mathf.Pow(20, recLevel - 1);
                    int subCubeOffset = CUBE_INDICE_COUNT * (int)Mathf.Pow(20, recLevel - 1);
                    FillIndice(indice, subIndex + i * subCubeOffset, baseIndex + i * indiceOffset, recLevel - 1);
                }
            }
        }

        static int[] MakeIndice()
        {
            var result = new int[TOTAL_INDEX_COUNT];
            FillIndice(result, 0, 0, RECURSION_LEVEL);
            return result;
        }


        /// <summary>
        /// Returns at once while the worker thread builds the data. The Mesh itself is created
        /// later in Update, because Unity objects must be created on the main thread.
        /// </summary>
        private void Init(TestFinishedDelegate onTestFinished)
        {
            this.onTestFinished = onTestFinished;
            state = State.CreatingMeshData;

            threadableMesh = new MeshData();
            var thread = new Thread(() =>
            {
                threadableMesh.vertice = MakeVertice();
                threadableMesh.uvs = MakeUVs();
                threadableMesh.indice = MakeIndice();
                // Set last, so Update sees the state change only after all three arrays are
                // assigned.
                state = State.InstanciateTasks;
            });
            thread.Start();
        }

        private void CreateMeshObject()
        {
            var mesh = new Mesh();
            mesh.name = "CosmosNeverForget";

            mesh.vertices = threadableMesh.vertice;
            mesh.uv = threadableMesh.uvs;
            mesh.SetIndices(threadableMesh.indice, MeshTopology.Triangles, 0, calculateBounds: true);

            material = new Material(Shader.Find("Custom/HeavyFractal"));
            material.name = "TestMaterial";

            // Builds 125 instances on a 5×5×5 grid from -2 to 2, all sharing one mesh and
            // material, each at half scale.
            for (int i = 0; i < 5; ++i)
            {
                for (int j = 0; j < 5; ++j)
                {
                    for (int k = 0; k < 5; ++k)
                    {
                        GameObject newObject = new GameObject("Mesh");
                        newObject.transform.SetParent(transform);

                        var filter = newObject.AddComponent<MeshFilter>();
                        filter.sharedMesh = mesh;
                        // Layer 31 ties these objects to the test camera, whose cullingMask
                        // int.MinValue has only bit 31 set.
                        newObject.layer = 31;

                        var renderer = newObject.AddComponent<MeshRenderer>();
                        renderer.material = material;

                        newObject.transform.localPosition = new Vector3(-2 + i, -2 + j, -2 + k);
                        newObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    }
                }
            }


            //Configure cam
            var camGO = new GameObject("Camera");
            camGO.transform.SetParent(transform);
            // Placed at (-5, 5, -5) and turned toward the origin, which is the centre of the grid.
            camGO.transform.localPosition = 5f * new Vector3(-1, 1, -1);
            camGO.transform.LookAt(Vector3.zero);

            var cam = camGO.AddComponent<Camera>();
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.cullingMask = int.MinValue;
            cam.renderingPath = RenderingPath.Forward;
            cam.useOcclusionCulling = false;
            cam.allowHDR = false;
            cam.allowMSAA = false;

            // Renders into an offscreen 1024×1024 target with a 24-bit depth buffer instead of the
            // screen.
            this.renderTexture = new RenderTexture(1024, 1024, CUBE_VERTICE_COUNT, RenderTextureFormat.ARGB32);
            this.renderTexture.name = "TestRT";
            cam.targetTexture = renderTexture;
        }

        private void Update()
        {
            // Read once into a local, because the worker thread may change state while the switch
            // runs.
            var currentState = state;
            switch (currentState)
            {
                case State.CreatingMeshData:
                    {
                        break;
                    }

                case State.InstanciateTasks:
                    {
                        CreateMeshObject();

                        startTime = Time.unscaledTime;
                        // Uncapping the frame rate and turning off vSync lets the frame count
                        // reflect rendering speed rather than the display refresh.
                        Application.targetFrameRate = 0;
                        QualitySettings.vSyncCount = 0;
                        state = State.Heating;

                        cpuThreadsContinue = true;
                        cpuThreads = new List<Thread>(16);
                        // Each thread spins multiplying a matrix until cpuThreadsContinue is
                        // cleared, loading the CPU while frames are counted.
                        for (int i = 0; i < 16; ++i)
                        {
                            cpuThreads.Add(new Thread(() =>
                            {
                                Matrix4x4 m = Matrix4x4.identity;
                                while (cpuThreadsContinue) m *= m;
                            }));
                            cpuThreads[i].Start();
                        }

                        break;
                    }

                case State.Heating:
                    {
                        // Waits one second of warm-up under load, then resets startTime and
                        // frameCount so warm-up frames are not counted.
                        if (Time.unscaledTime - startTime >= 1)
                        {
                            state = State.ActualTest;
                            startTime = Time.unscaledTime;
                            frameCount = 0;
                        }
                        break;
                    }

                case State.ActualTest:
                    {
                        frameCount += 1;
                        // Unscaled time keeps Time.timeScale from changing the measured window,
                        // and the frame that crosses TEST_DURATION is still counted.
                        if (Time.unscaledTime - startTime >= TEST_DURATION)
                        {
                            var allActive = EveryCoreIsActive();

                            cpuThreadsContinue = false;
                            // Joining waits for every busy thread to exit before the settings are
                            // restored.
                            foreach (var thread in cpuThreads)
                                thread.Join();

                            // Results are saved only when the run counts as successful, so
                            // TestPerformed stays false otherwise.
                            if (allActive)
                            {
                                // Save info
                                testDuration.Set(TEST_DURATION);
                                testFrameCount.Set(frameCount);
                                testVersion.Set(VERSION);
                            }

                            onTestFinished(allActive, TEST_DURATION, frameCount, VERSION);

                            // Restores a 30 fps target, with vSync waiting for every second
                            // vertical blank.
                            Application.targetFrameRate = 30;
                            QualitySettings.vSyncCount = 2;
                            // Destroying the GameObject also removes its child meshes and camera.
                            // The material and render texture are not in that hierarchy, so they
                            // are destroyed separately.
                            Destroy(gameObject, 0.0f);

                            Destroy(material, 0.0f);
                            Destroy(renderTexture, 0.0f);
                            renderTexture = null;
                        }
                        break;
                    }
            }
        }

        private static bool EveryCoreIsActive()
        {
            var activeCoreCount = GetActiveCoreCount();
            var totalCoreCount = GetTotalCoreCount();
            return (activeCoreCount == totalCoreCount);
        }

        private static int GetActiveCoreCount()
        {
            return SystemInfo.processorCount;
        }

        private static int GetTotalCoreCount()
        {
            return SystemInfo.processorCount;
        }
    }
}
