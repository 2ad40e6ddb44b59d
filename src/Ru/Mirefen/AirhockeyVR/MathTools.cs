using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    /// <summary>
    /// Static helpers for line–plane intersection and vector rescaling; holds no state.
    /// </summary>
    public class MathTools
    {
        public MathTools()
        {
        }

        /// <summary>
        /// Пересечение линии с плоскостью
        /// </summary>
        /// <param name="intersection">точка пересечения линии с плоскостью</param>
        /// <param name="linePoint">точка, принадлежаящая линии</param>
        /// <param name="lineVec">направление линии</param>
        /// <param name="planeNormal">нормаль к плоскости</param>
        /// <param name="planePoint">точка, принадлежащая плоскости</param>
        public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineVec,
            Vector3 planeNormal, Vector3 planePoint)
        {
            intersection = Vector3.zero;

            float angle = Vector3.Dot(planePoint - linePoint, planeNormal);
            // Zero when the line is parallel to the plane or lineVec is zero; then false is
            // returned and intersection stays Vector3.zero.
            float ctg = Vector3.Dot(lineVec, planeNormal);

            //проверка, что плоскость параллельна линии
            if (ctg != 0.0f)
            {
                float koef = angle / ctg;
                // koef counts lengths of lineVec, so the offset is lineVec's length times koef.
                // Example: linePoint origin, lineVec (0,2,0), plane through (0,5,0) with normal
                // (0,1,0): koef 2.5, result (0,5,0).
                Vector3 vecOfLength = SetVectorLength(lineVec, koef * lineVec.magnitude);
                intersection = linePoint + vecOfLength;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Устанавливает длину вектора length
        /// </summary>
        public static Vector3 SetVectorLength(Vector3 vector, float size)
        {
            //нормализованный вектор
            Vector3 vectorNormalized = Vector3.Normalize(vector);
            //присвоение вектору новой длины
            return vectorNormalized *= size;
        }
    }
}
